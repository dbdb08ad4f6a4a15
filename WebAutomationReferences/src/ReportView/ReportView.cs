/*
 * Prefixes a report title with an inline IMG tag chosen by the action's return state.
 */
using System;
using System.Windows.Forms;

using ElroLor;
using ErrorReporting;
using Common;
using WebAutomationReferences;
using Globals = WebAutomationReferences.Globals;
using ElroLor.TelnoTro;

namespace ReportView
{
  public class ReportView
  {
		public static string AddDisplayImage(WebAutomationReferences.Globals.enState ReturnState, string Title)
		{
			string strImage = "";

      // Each Name is one of the image keys registered by SetVisualDefaults. Any other state, such
      // as NotSet, gets no tag and the title is returned unchanged; Warning with "Login" gives the
      // Warning tag, a space, then "Login".
      if(ReturnState == Globals.enState.Error)
        strImage = "<IMG Name=\"Error\" Alt=\"Exception\"/> ";
      else if(ReturnState == Globals.enState.Warning)
        strImage = "<IMG Name=\"Warning\" Alt=\"Warning\" /> ";
      else if(ReturnState == Globals.enState.Exception)
				strImage = "<IMG Name=\"Exception\" Alt=\"Exception\"/> ";
			else if(ReturnState == Globals.enState.Successful)
        strImage = "<IMG Name=\"Success\" Alt=\"Successful\"/> ";
      else if(ReturnState == Globals.enState.Informational)
        strImage = "<IMG Name=\"Informational\" Alt=\"Informational\"/> ";
      
			strImage += Title;

			return strImage;
		}
  }
}
