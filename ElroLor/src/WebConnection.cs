using System;
using System.Net;
using System.IO;

namespace ElroLor
{
	public class WebConnection
	{
		#region Private Constances
		private const int BUFFER_SIZE = 1000;
		// Meta refreshes followed at most in one read, so pages that refresh to each other end.
		private const int MAX_REFRESHES = 50;
		[ThreadStatic] private static int m_nRefreshes;
		#endregion
		#region Public Enum
		public enum SatusReturn
		{
			Ok,
			WebError,
			Exception
		}
		#endregion

		#region Public Methods
		public static SatusReturn SendMessage(string url)
		{
			string strReturnPage = "";
			return GetWebPage(url,ref strReturnPage);
		}

		/// <summary>
		/// Reads the body as UTF-8 in 1000-byte chunks through one decoder, so a character split
		/// between chunks is kept.
		/// </summary>
		public static SatusReturn GetWebPage(string url,ref string strReturnPage)
		{
			int cbytes = 0;
			string newLocation;
			HttpWebRequest myHttpWebRequest;
			HttpWebResponse myHttpWebResponse = null;
			Stream streamResponce;
			byte[] byBuffer = new byte[BUFFER_SIZE];
			System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
			char[] chBuffer = new char[System.Text.Encoding.UTF8.GetMaxCharCount(BUFFER_SIZE)];
			
			strReturnPage = "";
			try
			{
				//Create the request object. 
				myHttpWebRequest=(HttpWebRequest)WebRequest.Create(url); 
		
				//Get the response 
				myHttpWebResponse=(HttpWebResponse)myHttpWebRequest.GetResponse();
			
				//Get stream that server sent. 
				streamResponce = myHttpWebResponse.GetResponseStream();

				//read from the stream.  
				while((cbytes = streamResponce.Read(byBuffer,0,BUFFER_SIZE)) > 0) 
					strReturnPage = strReturnPage + new string(chBuffer, 0, decoder.GetChars(byBuffer, 0, cbytes, chBuffer, 0)); 
			}
			catch(WebException)
			{
				return SatusReturn.WebError;
			}catch{
				return SatusReturn.Exception;
			}
			finally
			{
				if(myHttpWebResponse != null)
					myHttpWebResponse.Close();
			}

			// Follows a meta refresh against the current address; a refresh to the page itself
			// ends here, a longer loop after MAX_REFRESHES refreshes.
			if(strReturnPage.ToUpper().IndexOf("<META HTTP-EQUIV=\"REFRESH\"") >= 0)
			{
				// The URL is located in the upper-cased page and then read from the original page,
				// so the path keeps its case.
				newLocation = Parser.GetBetween(0,strReturnPage.ToUpper(),"URL=","\"");
				int nLocation = strReturnPage.ToUpper().IndexOf("URL="+newLocation);
				if(newLocation.Length == 0 || nLocation < 0)
					return SatusReturn.Ok;
				newLocation = strReturnPage.Substring(nLocation+4,newLocation.Length);
				Uri newUri;
				if(!Uri.TryCreate(myHttpWebRequest.Address,newLocation,out newUri))
					return SatusReturn.Exception;
				if(newUri.AbsoluteUri == myHttpWebRequest.Address.AbsoluteUri || m_nRefreshes >= MAX_REFRESHES)
					return SatusReturn.Ok;
				m_nRefreshes++;
				try { return GetWebPage(newUri.AbsoluteUri,ref strReturnPage); }
				finally { m_nRefreshes--; }
			}
			else
				return SatusReturn.Ok;
		}
		
		/// <summary>
		/// Saves the response stream to strDestination, creating its folders first; a partly
		/// written file stays after a failure.
		/// </summary>
		public static SatusReturn DownloadFile(string strURLFileLocation,string strDestination)
		{
			int cbytes = 0;
			Stream streamResponce=null,fileStream=null;
			byte[] byBuffer = new byte[BUFFER_SIZE];
			SatusReturn escReturn = SatusReturn.Ok;
			
			try
			{
				escReturn = DownloadFile(strURLFileLocation,ref streamResponce);
				if(escReturn != SatusReturn.Ok)
					return escReturn;

				Common.CreateDirectory(strDestination);
				fileStream = new FileStream(strDestination,FileMode.Create);

				//read from the stream.  
				while((cbytes = streamResponce.Read(byBuffer,0,BUFFER_SIZE)) > 0)
				{
					fileStream.Write(byBuffer,0,cbytes);
					// Keeps the UI responsive while the download runs on the UI thread.
					System.Windows.Forms.Application.DoEvents();
				}
			}
			catch{
				escReturn = SatusReturn.Exception;
			}
			finally
			{
				if(fileStream != null)
					fileStream.Close();
				if(streamResponce != null)
					streamResponce.Close();
			}
			return escReturn;
		}
		
		/// <summary>
		/// On success the caller owns the returned stream and must close it.
		/// </summary>
		public static SatusReturn DownloadFile(string strURLFileLocation,ref Stream stream)
		{
			WebRequest myHttpWebRequest;
			WebResponse myWebResponse;
			byte[] byBuffer = new byte[BUFFER_SIZE];
			try
			{
				//Create the request object. 
				myHttpWebRequest=WebRequest.Create(strURLFileLocation); 
		
				//Get the response 
				myWebResponse=myHttpWebRequest.GetResponse();
			
				//Get stream that server sent. 
				stream = myWebResponse.GetResponseStream();
			}
			catch(WebException)
			{
				return SatusReturn.WebError;
			}catch(Exception){
				return SatusReturn.Exception;
			}
			finally
			{
			}
			return SatusReturn.Ok;
		}
		#endregion
	}
}
