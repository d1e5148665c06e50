/*
 * Defines the event argument types for form submission, navigation, ready-state changes and UI
 * updates. Each type captures its values in the constructor and exposes them read-only, with two
 * exceptions. HtmlUpdateUIEventArgs has its element set within the assembly after construction.
 * BeforeNavigateEventArgs inherits Cancel and lets a handler replace the navigation target.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Caltanex.Custom.Controls;
using HTMLAPI;


namespace Caltanex
{
	public class FormSubmitEventArgs
	{
		string pFormID = string.Empty;
		
		public FormSubmitEventArgs(string FormID) { pFormID = FormID; }

		public string FormID { get { return pFormID; } }
	}

	public class HtmlNavigateEventArgs
	{
		private string target;

		public HtmlNavigateEventArgs(string target) { this.target = target;	}

		public string Target { get { return target; }}
	}

	public class ReadyStateEventArgs : EventArgs
	{
		private ReadyStates mReadyState;

		public ReadyStateEventArgs(ReadyStates readystateVal) { mReadyState = readystateVal; }
		
		public ReadyStates ReadyState { get { return mReadyState; } }
	}

	public class HtmlUpdateUIEventArgs : EventArgs
	{
        private IHTMLElement mcurrentElement;
    

		public HtmlUpdateUIEventArgs() { }

		/// <summary>
		/// Starts as null, and both reading and writing are limited to this assembly.
		/// </summary>
		[CLSCompliant(false)]
		internal IHTMLElement CurrentElement
		{
			get { return mcurrentElement; }
			set { mcurrentElement = value; }
		}
	}

	public class BeforeNavigateEventArgs : CancelEventArgs 
	{
		string pTarget = string.Empty;
		string	pNewTarget = string.Empty;

		/// <summary>
		/// Both fields start from the same Common.ReturnString result, so NewTarget equals Target
		/// unless a handler assigns it.
		/// </summary>
		public BeforeNavigateEventArgs(string Target) 
		{ 
			pTarget = Common.ReturnString(Target);
			pNewTarget = Common.ReturnString(Target);
		}

		[Description("Gets the URL that will be navigated to.")]
		public string Target { get { return pTarget; } }

		[Description("Gets/Sets the revised URL that will be used to navigate.")]
		public string NewTarget { get { return pNewTarget; } set { pNewTarget = value; } }
	}
}
