/*
 * Declares three event handler delegates, for detection results, progress updates and completion.
 */
using System;

namespace Tallelio.Alex.Net
{
	public delegate void DetectEventHandler(object sender, DetectEventArgs e);
	public delegate void DetectProgressEventHandler(object sender, DetectProgressEventArgs e);
	public delegate void DetectFinishEventHandler(object sender, EventArgs e);
}
