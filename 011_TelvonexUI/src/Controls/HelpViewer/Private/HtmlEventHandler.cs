/*
 * Handles the MSHTML document events of a hosted HTML page without acting on any of them, apart
 * from cancelling the right-click context menu. Handlers that return bool tell MSHTML whether to
 * carry out the default action, and all of them except oncontextmenu return true. The void
 * handlers cannot cancel anything and are left empty.
 */
using mshtml;

namespace Telvonex.UI.Controls.HelpViewer.Private
{
    internal class HtmlEventHandler : HTMLDocumentEvents2
    {
        public bool oncontextmenu (IHTMLEventObj e)
        {
            // Returning false cancels the default action, so the page shows no context menu.
            return false;
        }

        public void onafterupdate (IHTMLEventObj e)
        {
        }

        /// <summary>
        /// Returning true leaves the event's default action in place, and changing one of these to
        /// false would cancel that behaviour for the hosted page.
        /// </summary>
        public bool onbeforeactivate (IHTMLEventObj e)
        {
            return true;
        }

        public bool onbeforedeactivate (IHTMLEventObj e)
        {
            return true;
        }

        public void onbeforeeditfocus (IHTMLEventObj e)
        {
        }

        public bool onbeforeupdate (IHTMLEventObj e)
        {
            return true;
        }

        public void oncellchange (IHTMLEventObj e)
        {
        }

        /// <summary>
        /// Clicks, including those on links, keep their default handling.
        /// </summary>
        public bool onclick (IHTMLEventObj e)
        {
            return true;
        }

        public bool oncontrolselect (IHTMLEventObj e)
        {
            return true;
        }

        public void ondataavailable (IHTMLEventObj e)
        {
        }

        public void ondatasetchanged (IHTMLEventObj e)
        {
        }

        public void ondatasetcomplete (IHTMLEventObj e)
        {
        }

        public bool ondblclick (IHTMLEventObj e)
        {
            return true;
        }

        public void ondeactivate (IHTMLEventObj e)
        {
        }

        public bool ondragstart (IHTMLEventObj e)
        {
            return true;
        }

        public bool onerrorupdate (IHTMLEventObj e)
        {
            return true;
        }

        public void onfocusin (IHTMLEventObj e)
        {
        }

        public void onfocusout (IHTMLEventObj e)
        {
        }

        /// <summary>
        /// Returning true lets MSHTML's default help action run.
        /// </summary>
        public bool onhelp (IHTMLEventObj e)
        {
            return true;
        }

        public void onkeydown (IHTMLEventObj e)
        {
        }

        public bool onkeypress (IHTMLEventObj e)
        {
            return true;
        }

        public void onkeyup (IHTMLEventObj e)
        {
        }

        public void onmousedown (IHTMLEventObj e)
        {
        }

        public void onmousemove (IHTMLEventObj e)
        {
        }

        public void onmouseout (IHTMLEventObj e)
        {
        }

        public void onmouseover (IHTMLEventObj e)
        {
        }

        public void onmouseup (IHTMLEventObj e)
        {
        }

        /// <summary>
        /// Keeps wheel scrolling of the page working.
        /// </summary>
        public bool onmousewheel (IHTMLEventObj e)
        {
            return true;
        }

        public void onpropertychange (IHTMLEventObj e)
        {
        }

        public void onreadystatechange (IHTMLEventObj e)
        {
        }

        public void onrowenter (IHTMLEventObj e)
        {
        }

        public bool onrowexit (IHTMLEventObj e)
        {
            return true;
        }

        public void onrowsdelete (IHTMLEventObj e)
        {
        }

        public void onrowsinserted (IHTMLEventObj e)
        {
        }

        public void onselectionchange (IHTMLEventObj e)
        {
        }

        /// <summary>
        /// Keeps text selection possible in the page.
        /// </summary>
        public bool onselectstart (IHTMLEventObj e)
        {
            return true;
        }

        public bool onstop (IHTMLEventObj e)
        {
            return true;
        }

        /// <summary>
        /// Like the other void handlers this is empty, since a void event cannot be cancelled
        /// through its return value.
        /// </summary>
        public void onactivate (IHTMLEventObj e)
        {
        }
    }
}
