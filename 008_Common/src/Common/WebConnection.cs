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
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();

                // Obtenemos el stream del fichero con el que trabajaremos
                Stream streamIn = response.GetResponseStream();

                // Leemos los bytes del stream
                while ((bytesRead = streamIn.Read(BytesIn, 0, BUFFER_SIZE)) > 0){
                    // Each chunk is decoded on its own as ASCII, so non-ASCII bytes are not kept
                    // and multi-byte characters are lost.
                    strReturnPage = strReturnPage + System.Text.Encoding.ASCII.GetString(BytesIn, 0, bytesRead);
                }
            } catch (WebException) {
                return SatusReturn.WebError;
            } catch {
                return SatusReturn.Exception;
            }

            // The match is case-insensitive, but the URL is taken from the upper-cased copy, so
            // the redirect path is upper-cased too.
            if (strReturnPage.ToUpper().IndexOf("<META HTTP-EQUIV=\"REFRESH\"") >= 0) {
                // Everything after "URL=" up to the next quote is treated as a path on the same
                // host; an empty result ends at the current page.
                string urltgo = Parser.GetBetween(0, strReturnPage.ToUpper(), "URL=", "\"");

                if (urltgo.Length == 0) return SatusReturn.Ok;
                // Always follows over plain http, and nothing limits how many refreshes are
                // followed.
                return GetWebPage("http://" + request.Address.Authority + urltgo, ref strReturnPage);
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
                // Only the output file is closed here; the response stream is not closed by this
                // method.
                if (streamOut != null)
                    streamOut.Close();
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
