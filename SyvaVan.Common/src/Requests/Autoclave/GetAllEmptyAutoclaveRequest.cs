/*
 * CustomRequest carrying an IncludeLocked flag, false by default, and a free-form RequestProcess
 * string, null by default; the constructor adds no setup.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAllEmptyAutoclaveRequest : CustomRequest
    {
        #region Constructors

        public GetAllEmptyAutoclaveRequest()
        {
        }

        #endregion

        #region Properties

        public bool IncludeLocked { get; set; }

        public string RequestProcess { get; set; }

        #endregion
    }
}
