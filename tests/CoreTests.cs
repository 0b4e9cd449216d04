using System;
using System.Threading;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Container;
using Tallelio.Alex.Resources;
using Xunit;

namespace Tallelio.Tests
{
	public class CoreTests
	{
		[Fact]
		public void StringTablesFormatAndFallBackToTheKey()
		{
			Assert.Equal("Loading RNEnv.exe...", ContainerEnv.Strings.GetString("Message.Main.LoadingAssembly", "RNEnv.exe"));
			StringResources alex = new StringResources("Tallelio.Alex.Resources.strings", typeof(AlexUtil).Assembly);
			Assert.Equal("OK", alex.GetString("Common.OK"));
			Assert.Equal("No.Such.Key", alex.GetString("No.Such.Key"));
			Assert.Equal("x", new StringResources("No.Such.Table", typeof(AlexUtil).Assembly).GetString("x"));
		}

		class Target : Form
		{
			public int Thread, Msg;
			protected override void WndProc(ref Message m)
			{
				if(m.Msg == 0x0402){ Thread = System.Threading.Thread.CurrentThread.ManagedThreadId; Msg = (int)m.WParam; }
				base.WndProc(ref m);
			}
		}

		[Fact]
		public void SendMessageRunsWndProcOnTheOwningThreadBeforeReturning()
		{
			Target t = new Target();
			IntPtr h = t.Handle;
			Thread worker = new Thread(delegate() { Win32.SendMessage(h, 0x0402, (IntPtr)5, IntPtr.Zero); });
			worker.Start();
			while(worker.IsAlive)
				Application.DoEvents();
			Assert.Equal(5, t.Msg);
			Assert.Equal(Thread.CurrentThread.ManagedThreadId, t.Thread);
			t.Dispose();
		}
	}
}
