/*
 * Pairs a success flag with a value; both are fixed at construction.
 */
namespace RenveLor.Core.Utils
{
    public class ResultAndValue<T>
    {
        public ResultAndValue(bool result, T value)
        {
            this.Result = result;
            this.Value = value;
        }

        public bool Result { get; private set; }

        public T Value { get; private set; }
    }
}
