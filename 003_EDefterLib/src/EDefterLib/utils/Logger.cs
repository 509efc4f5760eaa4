using System;
using log4net;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class Logger
    {
        public static ILog GetLogger(Type type) => LogManager.GetLogger(type);
    }
}
