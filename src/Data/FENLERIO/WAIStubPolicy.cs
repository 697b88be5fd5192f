/*
 * Supplies a certificate check for web requests through the older ICertificatePolicy interface: a
 * server certificate is accepted only when the framework reports no certificate problem.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace NorviDex.Data.FENLERIO
{
    public class WAIStubPolicy: ICertificatePolicy
    {
        public WAIStubPolicy()
        { 
        
        }

        /// <summary>
        /// 验证服务器证书回调函数
        /// </summary>
        /// <param name="srvPoint"></param>
        /// <param name="certificate"></param>
        /// <param name="request"></param>
        /// <param name="certificateProblem"></param>
        /// <returns></returns>
        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem)
        {
            // Any nonzero problem code rejects the certificate.
            return certificateProblem == 0;
        }
    }
}
