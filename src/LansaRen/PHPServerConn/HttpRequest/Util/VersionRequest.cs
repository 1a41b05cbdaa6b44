using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Util
{
    /// <summary>
    /// Cek versi penoman / gamenya.
    /// 
    /// Parameter : -
    /// Hasil     : <seealso cref="VersionActionResult"/>
    /// </summary>
    public class VersionRequest : AppBaseRequest
    {
        #region Memanggil Delegate

        /// <summary>
        /// Dipanggil saat permohonan versi sudah selesai. Terdapat <see cref="VersionActionResult"/> sebagai parameter
        /// </summary>
        public System.Action<VersionActionResult> OnVersionRequestComplete;

        #endregion

        /// <summary>
        /// Unlike the User requests, the return value of ProcessRequest is discarded, so a request
        /// that fails to start gives the caller no sign here.
        /// </summary>
        public void SendRequest()
        {
            JSONObject data = new JSONObject();
            ProcessRequest(SingletonX<ServerSetting>.Instance.versionPath, data, true);
        }

        protected override void OnRequestComplete()
        {
            // The explicit cast needs server_version to be exactly an int; a value of another
            // numeric type in Output would throw an InvalidCastException instead of converting.
            int serverVersion = (int)Output["server_version"];

            // This delegate has no default handler, so it is checked for null before each call.
            if (OnVersionRequestComplete != null)
            {
                OnVersionRequestComplete(new VersionActionResult(serverVersion));
            }
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();

            if (OnVersionRequestComplete != null)
            {
                // -1 is passed along with the error code to mark that no version was received.
                OnVersionRequestComplete(new VersionActionResult(-1, errorAppCode));
            }
        }
    }

    //====================================================================================================

    /// <summary>
    /// Class berisi hasil dari memanggil komponen <see cref="VersionRequest"/>
    /// </summary>
    public class VersionActionResult : BaseActionResult
    {
        #region Variabel

        private int _serverVersion;

        #endregion

        #region Constructor

        /// <summary>
        /// Berisi hasil bahwa komponen berhasil dijalankan
        /// </summary>
        /// <param name="serverVersion"></param>
        public VersionActionResult(int serverVersion)
        {
            _serverVersion = serverVersion;
        }

        /// <summary>
        /// Berisi hasil bahwa komponen tidak berhasil dijalankan
        /// </summary>
        /// <param name="serverVersion"></param>
        /// <param name="errorCode"></param>
        public VersionActionResult(int serverVersion, int errorCode)
            : base(errorCode)
        {
        }

        #endregion

        #region Property
        public int ServerVersion
        {
            get { return _serverVersion; }
        }
        #endregion
    }
}
