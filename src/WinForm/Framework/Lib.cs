using System;
using System.Reflection;

namespace Framework.Lib
{
    public class wiseException : Exception
    {
        /// <summary>
        /// The message is "Type.Method: " before the cause's message, so each wrapping adds a
        /// prefix; for Execute it starts "TableModel.Execute: ". The cause stays as InnerException.
        /// </summary>
        public wiseException(Exception cause, MethodBase source)
            : base(source.DeclaringType.Name + "." + source.Name + ": " + cause.Message, cause)
        {
        }
    }

    //Thrown by the data layer
    public class baDALException : wiseException
    {
        public baDALException(Exception cause, MethodBase source) : base(cause, source)
        {
        }
    }

    //Thrown by the business controller when nothing handles its InternalException
    public class baControllerException : wiseException
    {
        public baControllerException(wiseException cause, MethodBase source) : base(cause, source)
        {
        }
    }
}
