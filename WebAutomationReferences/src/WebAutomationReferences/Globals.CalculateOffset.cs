using mshtml;

namespace WebAutomationReferences
{
    public partial class Globals
    {
        /// <summary>
        /// Adds the element's position within its document, its offsets summed up the chain of
        /// offset parents, to the ref offsets. Height and width are left as they are.
        /// </summary>
        private static void GetCalculateOffset(IHTMLElement htmlElm, ref int offsetLeft, ref int offsetTop, ref int offsetHeight, ref int offsetWidth)
        {
            for (IHTMLElement elm = htmlElm; elm != null; elm = elm.offsetParent)
            {
                offsetLeft += elm.offsetLeft;
                offsetTop += elm.offsetTop;
            }
        }
    }
}
