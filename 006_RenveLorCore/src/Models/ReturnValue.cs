/*
 * Result of an operation: a success flag plus an optional ErrorCode. Implicit conversions let
 * methods return true, false or an ErrorCode directly, and let callers test the result as a bool.
 */
namespace RenveLor.Core.Models
{
    public class ReturnValue
    {
        public bool Success;
        public ErrorCode? ErrorCode;

        public ReturnValue(bool value)
        {
            this.Success = value;
            // Converting false gives a failure with no ErrorCode, so a failed result may still
            // have a null code.
            this.ErrorCode = null;
        }

        public ReturnValue(ErrorCode error)
        {
            this.Success = false;
            this.ErrorCode = error;
        }

        public static implicit operator ReturnValue(bool value)
        {
            return new ReturnValue(value);
        }

        public static implicit operator ReturnValue(ErrorCode error)
        {
            return new ReturnValue(error);
        }

        /// <summary>
        /// Converting a null ReturnValue to bool throws NullReferenceException.
        /// </summary>
        public static implicit operator bool(ReturnValue ret)
        {
            return ret.Success;
        }
    }
}
