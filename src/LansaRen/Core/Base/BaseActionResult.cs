namespace LansaRen.Core.Base
{
    /// <summary>
    /// Outcome of a request: success, or the error code it failed with. A code of 0 means no error,
    /// so a result built from code 0 counts as a success.
    /// </summary>
    public class BaseActionResult
    {
        private bool _isSuccess;
        private int _errorCode;

        public BaseActionResult() : this(true, 0)
        {
        }

        public BaseActionResult(int errorCode) : this(errorCode == 0, errorCode)
        {
        }

        public BaseActionResult(bool isSuccess, int errorCode)
        {
            _isSuccess = isSuccess;
            _errorCode = errorCode;
        }

        public bool IsSuccess
        {
            get { return _isSuccess; }
        }

        public int ErrorCode
        {
            get { return _errorCode; }
        }
    }
}
