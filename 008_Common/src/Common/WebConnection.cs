using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Common;
using System.Net;

namespace Common
{
    public class WebConnection {
        /// <summary>
        /// Read chunk size in bytes for both page and file downloads.
        /// </summary>
        const int BUFFER_SIZE = 1000;
        // Meta refreshes followed at most in one read, so pages that refresh to each other end.
        const int MAX_REFRESHES = 50;
        [ThreadStatic] static int m_nRefreshes;

        public enum SatusReturn : int {
            Ok = 0,
            WebError = 1,
            Exception = 2
        }

        public static SatusReturn SendMessage(string url) {
            string strReturnPage = "";

            return GetWebPage(url, ref strReturnPage);
        }

        public static SatusReturn GetWebPage (string url, ref string strReturnPage) {
            int bytesRead = 0;
            byte[] BytesIn = new byte[BUFFER_SIZE];
            HttpWebRequest request = null;

            strReturnPage = "";

            try {
                // Crea el HTTPWebrequest
                // e inicializamos el buffer
                request = (HttpWebRequest)WebRequest.Create(url);

                // Recibimos la respuesta
                using (HttpWebResponse response = (HttpWebResponse) request.GetResponse())
                // Obtenemos el stream del fichero con el que trabajaremos
                using (Stream streamIn = response.GetResponseStream()) {
                    System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
                    char[] CharsIn = new char[System.Text.Encoding.UTF8.GetMaxCharCount(BUFFER_SIZE)];

                    // Leemos los bytes del stream
                    while ((bytesRead = streamIn.Read(BytesIn, 0, BUFFER_SIZE)) > 0){
                        // Chunks are decoded as UTF-8 by one shared decoder, so multi-byte
                        // characters split across reads are kept.
                        int charsRead = decoder.GetChars(BytesIn, 0, bytesRead, CharsIn, 0);
                        strReturnPage = strReturnPage + new string(CharsIn, 0, charsRead);
                    }
                }
            } catch (WebException) {
                return SatusReturn.WebError;
            } catch {
                return SatusReturn.Exception;
            }

            // The match is case-insensitive; the URL text is then taken from the original page
            // so its case is kept.
            if (strReturnPage.ToUpper().IndexOf("<META HTTP-EQUIV=\"REFRESH\"") >= 0) {
                // Everything after "URL=" up to the next quote is resolved against the current
                // address; an empty result ends at the current page.
                string urltgo = Parser.GetBetween(0, strReturnPage.ToUpper(), "URL=", "\"");

                int nUrl = strReturnPage.ToUpper().IndexOf("URL=" + urltgo);
                if (urltgo.Length == 0 || nUrl < 0) return SatusReturn.Ok;
                urltgo = strReturnPage.Substring(nUrl + 4, urltgo.Length);
                Uri uriToGo;
                if (!Uri.TryCreate(request.Address, urltgo, out uriToGo)) return SatusReturn.Exception;
                // A refresh to the page itself ends here, a longer loop after MAX_REFRESHES.
                if (uriToGo.AbsoluteUri == request.Address.AbsoluteUri || m_nRefreshes >= MAX_REFRESHES) return SatusReturn.Ok;
                m_nRefreshes++;
                try { return GetWebPage(uriToGo.AbsoluteUri, ref strReturnPage); }
                finally { m_nRefreshes--; }
            }

            return SatusReturn.Ok;
        }

        public static SatusReturn DownloadFile (string strURLFileLocation, string strDestination) {
            int bytesRead = 0;
            Stream streamIn = null;
            Stream streamOut = null;
            byte[] BytesIn = new byte[BUFFER_SIZE];
            SatusReturn sReturn = SatusReturn.Ok;

            try {
                // Crea el HTTPWebrequest
                sReturn = DownloadFile (strURLFileLocation, ref streamIn);
                if (sReturn != SatusReturn.Ok) {
                    return sReturn;
                }

                
                // Creamos el stream del fichero destino
                Common.CreateDirectory(strDestination);
                // FileMode.Create overwrites an existing file; on failure the partial file is left
                // where it is.
                streamOut = new FileStream(strDestination, FileMode.Create) ;            
       
                // Leemos los bytes del stream
                while ((bytesRead = streamIn.Read(BytesIn, 0, BUFFER_SIZE)) > 0){
                    streamOut.Write(BytesIn, 0, bytesRead);
                    // Keeps the Windows Forms UI responding while the loop runs on the UI thread.
                    Application.DoEvents();
                }
            } catch {
                sReturn = SatusReturn.Exception;
            } finally {
                // Both the output file and the response stream are closed here.
                if (streamOut != null)
                    streamOut.Close();
                if (streamIn != null)
                    streamIn.Close();
            }

            return sReturn;
        }

        /// <summary>
        /// On success the caller owns the returned stream and must read and close it.
        /// </summary>
        public static SatusReturn DownloadFile (string strURLFileLocation, ref Stream stream) {
            try {
                // Crea el HTTPWebrequest
                WebRequest webrequest = WebRequest.Create(strURLFileLocation);

                // Recibimos la respuesta
                WebResponse response = webrequest.GetResponse();

                // Obtenemos el stream del fichero con el que trabajaremos
                stream = response.GetResponseStream();
            } catch (WebException) {
                return SatusReturn.WebError;
            } catch {
                return SatusReturn.Exception;
            }

            return SatusReturn.Ok;
        }
    }
}
