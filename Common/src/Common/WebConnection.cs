/*
 * Fetches web pages and files with WebRequest and reports the outcome as a SatusReturn: WebError
 * for WebException, Exception for anything else. GetWebPage decodes the body as UTF-8 in 1000-byte
 * chunks. If the page carries a meta refresh tag, it follows the target and returns that page
 * instead. A per-thread depth counter bounds how far it follows. DownloadFile opens a response
 * stream through its stream overload and copies it to disk while pumping UI messages.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Common
{
	public class WebConnection
	{
		public enum SatusReturn
		{
			Ok=0,
			WebError,
			Exception
		}
		// Meta refreshes followed at most in one read, so pages that refresh to each other end.
		private const int MAX_REFRESHES = 50;
		/// <summary>
		/// Each thread has its own counter. It is raised before each followed refresh and lowered
		/// in a finally, so it returns to its earlier value even if the nested fetch throws.
		/// </summary>
		[ThreadStatic] private static int m_nRefreshes;

		/// <summary>
		/// little function to send messages to remote DCM calls
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static WebConnection.SatusReturn SendMessage(string url)
		{			
			string url2 = "";
			return GetWebPage(url,  ref url2);
		}

		/// <summary>
		/// handles redirect URLs
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static WebConnection.SatusReturn GetWebPage(string url, ref string strReturnPage)
		{
			int count = 0;
			string newUrl;

			HttpWebRequest webRequest;
			HttpWebResponse webResponse = null;
			System.IO.Stream stream;
			byte[] buf = new byte[BUFFER_SIZE];
			// One Decoder is kept across reads so that a multi-byte UTF-8 character split between
			// two chunks still decodes. The chars buffer is sized with GetMaxCharCount so one
			// chunk always fits.
			Decoder decoder = Encoding.UTF8.GetDecoder();
			char[] chars = new char[Encoding.UTF8.GetMaxCharCount(BUFFER_SIZE)];


			// The output is cleared first, so a failure before any data arrives leaves the caller
			// with "".
			strReturnPage = "";
			try
            {			
				webRequest = (HttpWebRequest)WebRequest.Create(url);
				webResponse = (HttpWebResponse)webRequest.GetResponse();
				stream = webResponse.GetResponseStream();
				while((count = stream.Read(buf, 0, BUFFER_SIZE)) > 0)    
				{            
					strReturnPage += new string(chars, 0, decoder.GetChars(buf, 0, count, chars, 0));
				}
				stream.Close();

			}
			catch (System.Net.WebException)
			{
				return SatusReturn.WebError;
			}
			catch
			{				
				return SatusReturn.Exception;
			}
		    
			finally
			{
				// The finally closes the response on every path, including the early returns from
				// the catch blocks.
				if (webResponse != null)
					webResponse.Close();
			}

			//check for a Refresh meta tag
			//<META HTTP-EQUIV="REFRESH" CONTENT="3;URL=http://www.something.htm">
			if (strReturnPage.ToUpper().IndexOf("<META HTTP-EQUIV=\"REFRESH\"") >= 0)
			{
				// The search runs on an upper-cased copy, so "url=" in any case is found, but
				// newUrl comes back upper-cased. If "URL=" or the closing quote is missing,
				// GetBetween returns the whole page. "URL=" plus that page is then not found, so
				// urlIndex < 0 and the fetched page is returned as is.
				newUrl = Parser.GetBetween(0, strReturnPage.ToUpper(), "URL=", "\"");
				int urlIndex = strReturnPage.ToUpper().IndexOf("URL=" + newUrl);
				if (newUrl.Length == 0 || urlIndex < 0) //don't follow the URL to get the page just return it
					return SatusReturn.Ok;
				// The URL is taken from the original text at the same position, so its case is
				// kept. For CONTENT="3;URL=next.htm", newUrl is NEXT.HTM and the substring gives
				// next.htm.
				newUrl = strReturnPage.Substring(urlIndex + 4, newUrl.Length);
					
				Uri newUri;
				// A relative target is resolved against webRequest.Address, the address that
				// actually answered after any HTTP redirects.
				if (!Uri.TryCreate(webRequest.Address, newUrl, out newUri))
					return SatusReturn.Exception;
				// Following stops when the refresh points back to the same page or 50 refreshes
				// are already in progress on this thread. The last fetched page is returned with
				// Ok.
				if (newUri.AbsoluteUri == webRequest.Address.AbsoluteUri || m_nRefreshes >= MAX_REFRESHES) //refreshes to itself or loops, just return the page
					return SatusReturn.Ok;

				m_nRefreshes++;
				// The nested call writes straight into the caller's strReturnPage, so the
				// refreshed page replaces this one, and its status is returned unchanged.
				try { return GetWebPage(newUri.AbsoluteUri,  ref strReturnPage); }
				finally { m_nRefreshes--; }
			}

			return SatusReturn.Ok;
		}

		/// <summary>
		/// save a file from a URL
		/// </summary>
		/// <param name="strURLFileLocation"></param>
		/// <param name="strDestination"></param>
		/// <returns></returns>
		public static WebConnection.SatusReturn DownloadFile(string strURLFileLocation, string strDestination)
		{ 
			int count = 0;
			System.IO.Stream stream=null;
			System.IO.Stream fileStream=null;
			byte[] buf = new byte[BUFFER_SIZE];
			WebConnection.SatusReturn saveResult=SatusReturn.Ok;
			 
			try
			{	
				saveResult = DownloadFile(strURLFileLocation, ref stream);
				if (saveResult != SatusReturn.Ok)
					return saveResult;

                // CreateDirectory treats its argument as a file path, so this creates the
                // destination's folder. Its result is ignored: if the folder is missing,
                // FileStream throws, and the catch reports Exception. FileMode.Create overwrites
                // an existing file.
                Common.CreateDirectory(strDestination);
				fileStream = new System.IO.FileStream(strDestination, FileMode.Create);

				while((count = stream.Read(buf, 0, BUFFER_SIZE)) > 0)   
				{            
					fileStream.Write(buf, 0, count);					
					// DoEvents between chunks lets the UI thread's message queue run during a long
					// download.
					Application.DoEvents();
				}
			}
			catch
			{
				saveResult = SatusReturn.Exception;
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
				// This method closes the response stream even though the stream overload opened
				// it. Closing it also releases the underlying response.
				if (stream != null)
					stream.Close();
			}
			return saveResult;
		}

		public static WebConnection.SatusReturn DownloadFile(string strURLFileLocation,  ref System.IO.Stream stream)
		{
			System.Net.WebRequest webRequest;
			System.Net.WebResponse webResponse;

			byte[] buf = new byte[BUFFER_SIZE];

			try
			{
				webRequest = System.Net.WebRequest.Create(strURLFileLocation);
				webResponse = webRequest.GetResponse();
				// The response itself is never closed here, so the caller owns the returned stream
				// and must close it to release the connection.
				stream = webResponse.GetResponseStream();
			}
			catch (System.Net.WebException)
			{
				return SatusReturn.WebError;
			}
			catch
			{				
				return SatusReturn.Exception;
			}
			finally
			{
			}
		    
			return SatusReturn.Ok;
		}

		/// <summary>
		/// This is the chunk size in bytes for every read in both page and file transfers.
		/// </summary>
		private const int BUFFER_SIZE = 1000;
	}
}
