/*
 * Carries a failure caught in BusinessRelation's handlers as a wiseException together with the
 * method where it was caught.
 */
using System;
using System.Reflection;
using Framework.Lib.Entity;

namespace App.BusinessController
{
    public class BusinessRelationExceptionEventArgs : System.EventArgs
    {
        private Framework.Lib.wiseException _anException;
        private MethodBase _theSource;

        /// <summary>
        /// Leaves both properties null.
        /// </summary>
        public BusinessRelationExceptionEventArgs()
        {

        }

        public BusinessRelationExceptionEventArgs(Exception anException, MethodBase theSource)
        {
            // An exception that is already a wiseException is kept as is; any other is wrapped
            // together with the source method.
            _anException = anException as Framework.Lib.wiseException ?? new Framework.Lib.wiseException(anException, theSource);
            _theSource = theSource;
        }

        public Framework.Lib.wiseException AnException
        {
            get { return _anException; }
        }

        public MethodBase TheSource
        {
            get { return _theSource; }
        }
    }
}
