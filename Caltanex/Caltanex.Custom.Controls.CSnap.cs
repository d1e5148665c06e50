/*
 * Implements the edit-host snap callback with an empty body, so the proposed rectangle passed by
 * reference is left as it came in.
 */
using System;
using Caltanex.Custom.Controls;
using HTMLAPI;
using System.Runtime.InteropServices;

namespace Caltanex
{
	[ComVisible(true), CLSCompliant(false)]
	public class CSnap:IHTMLEditHost
	{
		public void SnapRect(IHTMLElement pIElement, ref RECT prcNew, HTMLEnums.ELEMENT_CORNER eHandle)
		{ }
	}
}
