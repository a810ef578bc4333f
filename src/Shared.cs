using System;

namespace WeighbridgeModule
{
    internal static class Shared
    {
        public static Exception FindInnerMostException(Exception ex)
        {
            while (ex.InnerException != null)
                ex = ex.InnerException;
            return ex;
        }
    }
}
