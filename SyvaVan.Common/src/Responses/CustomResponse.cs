/*
 * Base response adding a success flag and a failure reason.
 */
using Agatha.Common;

namespace SyvaVan.Common.Responses
{
    public abstract class CustomResponse : Response
    {
        protected CustomResponse()
        {
            // Defaults to failure, so a handler must set IsSuccess to report success.
            IsSuccess = false;
        }

        public bool IsSuccess { get; set; }

        public string FailureReason { get; set; }
    }
}
