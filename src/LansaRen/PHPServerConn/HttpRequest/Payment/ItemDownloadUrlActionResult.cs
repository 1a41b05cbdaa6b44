/*
 * Carries either a download URL or an error code. The field initializer makes Url an empty string
 * rather than null on the error path.
 */
using LansaRen.Core.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Payment{
	public class ItemDownloadUrlActionResult : BaseActionResult{
		private string _url = string.Empty;

		public ItemDownloadUrlActionResult (string url) {
			_url = url;
		}

		public ItemDownloadUrlActionResult(int errorCode): base(errorCode){}

		public string Url {
			get {
				return _url;
			}
		}
	}
}
