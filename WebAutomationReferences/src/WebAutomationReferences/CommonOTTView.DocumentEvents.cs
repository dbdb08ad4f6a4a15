using mshtml;
using BrowserUtils;

namespace WebAutomationReferences
{
   public partial class CommonOTTView
   {
      /// <summary>
      /// Hooks the element picker's mouseover handler to the document and to the documents of
      /// all its frames.
      /// </summary>
      private static void LoadEvents(HTMLDocument doc)
      {
         if (doc == null)
            return;

         ((HTMLDocumentEvents2_Event)doc).onmouseover += new HTMLDocumentEvents2_onmouseoverEventHandler(HtmlDocEvent_onmouseover);

         for (int i = 0; i < doc.frames.length; i++)
            LoadEvents(BrowserUtil.ExtractDoc(doc, i));
      }

      /// <summary>
      /// Takes the handler hooked by LoadEvents off the document and its frames again.
      /// </summary>
      private static void UnloadEvents(HTMLDocument doc)
      {
         if (doc == null)
            return;

         ((HTMLDocumentEvents2_Event)doc).onmouseover -= new HTMLDocumentEvents2_onmouseoverEventHandler(HtmlDocEvent_onmouseover);

         for (int i = 0; i < doc.frames.length; i++)
            UnloadEvents(BrowserUtil.ExtractDoc(doc, i));
      }
   }
}
