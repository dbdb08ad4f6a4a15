/*
 * Fires named HTML events on elements, either right away or through a background worker thread.
 * For an element not inside a frame, FireEvent stores a description of it and the event name in a
 * synchronized queue. The worker polls that queue, finds the element again from the description
 * and fires the event. Elements inside a frame are fired at once on the calling thread. Queued
 * events are only processed after StartEventThread has started the worker.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using mshtml;
using WebAutomationReferences;

namespace BuiltInFunctions
{
	public partial class PrivateCommon
	{
		private struct EventStruct
		{
			public string EventToFire;
			public HtmlElementStruct.BASE htmlStruct;
			public EventStruct(string Event, HtmlElementStruct.BASE htmlElmStruct)
			{
				EventToFire = Event;
				htmlStruct = htmlElmStruct;
			}
		}
		private static Thread m_FireThread;
		public static void StartEventThread() { m_FireThread = new Thread(new ThreadStart(FireEventThread)); m_FireThread.Start(); }
		public static void StopEventThread()
		{
			m_FireThread.Abort();
		}

		
		public static bool FireEvent(IHTMLElement html, string strEventToFire)
		{
			return FireEvent(html, strEventToFire, false);
		}
		private static bool m_bIgnoreErrors = false;
		public static bool FireEvent(IHTMLElement html, string strEventToFire, bool IgnoreErrors)
		{
			if (html == null || strEventToFire == null)
				return false;

			m_bIgnoreErrors = IgnoreErrors;

			if(!Globals.isWithinAFrame(html))
			{
				//Put event in queue and then fire it on thread.
				HtmlElementStruct.BASE baseStruct = HtmlElementStruct.CreateStruct(html, 0);
				// The queue holds a description rather than the element, so the worker finds the
				// element again when it fires the event.
				m_EventQueue.Enqueue(new EventStruct(strEventToFire, baseStruct));
				// Gives up the rest of this thread's time slice so the worker can run sooner.
				Thread.Sleep(0);
			}
			else
			{
				FireEventDirectly(html, strEventToFire);
			}
			return true;
		}
		static Queue m_EventQueue = Queue.Synchronized(new Queue());
		private static void FireEventThread()
		{
			while(true)
			{
				// When the queue is empty, the worker sleeps 10 ms and checks again.
				if(m_EventQueue.Count > 0)
				{
					EventStruct val = (EventStruct)m_EventQueue.Dequeue();
					IHTMLElement html = Exposed.FindHtmlElm(val.htmlStruct);
					if(html == null)
					{
						// This reads the flag set by the latest FireEvent call, which may differ
						// from the flag passed when this event was queued.
						if(!m_bIgnoreErrors)
							System.Windows.Forms.MessageBox.Show("Could not find the passed in html element. This most likely means that the element is not on the main page. If this is the case, please contact support@vendor.example and make them aware that they have to update the code to handle this case.", "Html Element Not Found", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					}
					else
						FireEventDirectly(html, val.EventToFire);
				}
				else
					System.Threading.Thread.Sleep(10);
			}
		}
	}
}
