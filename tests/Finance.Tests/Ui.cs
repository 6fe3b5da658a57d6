using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using finance;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Finance.Tests
{
	/// <summary>
	/// Runs each test body on one UI thread beside the program's main window, and answers the modal
	/// dialogs and message boxes that the body opens, so that no test waits on one.
	/// </summary>
	public static class Ui
	{
		/// <summary>The texts of the message boxes shown during the current test.</summary>
		public static List<string> Messages = new List<string>();
		/// <summary>Modal forms that nothing answered; they were cancelled.</summary>
		public static List<string> Unanswered = new List<string>();
		static Queue<DialogResult> replies = new Queue<DialogResult>();
		static List<KeyValuePair<Type, Action<Form>>> answers = new List<KeyValuePair<Type, Action<Form>>>();
		static List<Form> busy = new List<Form>();
		static Form host;

		static Ui()
		{
			// The UI thread must not touch this class's statics before the constructor ends.
			ManualResetEvent ready = new ManualResetEvent(false);
			Form made = null;
			Thread t = new Thread(delegate ()
			{
				made = new Form();
				IntPtr h = made.Handle;
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 50;
				timer.Tick += delegate { AnswerModal(); };
				timer.Start();
				ready.Set();
				Application.Run();
			});
			t.SetApartmentState(ApartmentState.STA);
			t.IsBackground = true;
			t.Start();
			ready.WaitOne();
			host = made;
		}

		/// <summary>Runs body on the UI thread with the main window shown; fails instead of hanging.</summary>
		public static void Run(Action body)
		{
			Exception err = null;
			IAsyncResult r = host.BeginInvoke((MethodInvoker)delegate
			{
				try
				{
					Messages.Clear(); Unanswered.Clear(); replies.Clear(); answers.Clear();
					if (Form1.FMain == null)
						new Form1().Show();
					body();
				}
				catch (Exception e) { err = e; }
			});
			if (!r.AsyncWaitHandle.WaitOne(120000))
				throw new TimeoutException("The UI test did not finish.");
			if (err != null)
				ExceptionDispatchInfo.Capture(err).Throw();
		}

		/// <summary>The next message box is closed with this result (OK when none is queued).</summary>
		public static void Reply(DialogResult result)
		{
			replies.Enqueue(result);
		}

		/// <summary>The next modal dialog of type T is handed to act, which fills it and closes it.</summary>
		public static void Answer<T>(Action<T> act) where T : Form
		{
			answers.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
		}

		static void AnswerModal()
		{
			Form top = null;
			foreach (Form f in Application.OpenForms)
				if (f.Visible && f.Modal)
					top = f;
			if (top == null)
				return;
			if (top.GetType().Name.Contains("MessageBox"))
			{
				FieldInfo fi = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				Messages.Add(fi != null ? (string)fi.GetValue(top) : top.Text);
				top.DialogResult = replies.Count > 0 ? replies.Dequeue() : DialogResult.OK;
				return;
			}
			if (busy.Contains(top))
				return;
			for (int i = 0; i < answers.Count; i++)
			{
				if (answers[i].Key.IsInstanceOfType(top))
				{
					Action<Form> act = answers[i].Value;
					answers.RemoveAt(i);
					busy.Add(top);
					// Run outside the tick, so that a dialog the answer opens is answered too.
					top.BeginInvoke((MethodInvoker)delegate { try { act(top); } finally { busy.Remove(top); } });
					return;
				}
			}
			Unanswered.Add(top.GetType().Name);
			top.DialogResult = DialogResult.Cancel;
		}

		/// <summary>A private field of a form, such as a text box its designer made private.</summary>
		public static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>Clicks the dialog's accept button.</summary>
		public static void Ok(Form f)
		{
			f.AcceptButton.PerformClick();
		}

		/// <summary>
		/// Starts the quote-service stand-in with these prices at the address the test project's App.config
		/// gives the setting QuoteServer; the caller kills it.
		/// </summary>
		public static System.Diagnostics.Process QuoteServer(string prices)
		{
			string file = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllText(file, prices);
			string exe = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Ui).Assembly.Location), "QuoteServer.exe");
			int port = new Uri(System.Configuration.ConfigurationManager.AppSettings["QuoteServer"]).Port;
			System.Diagnostics.Process server = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" \"" + file + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
			Xunit.Assert.Contains("listening", server.StandardOutput.ReadLine() ?? "port " + port + " is taken");
			return server;
		}

		/// <summary>Adds 41 payments to the account, one more than the demo version allows.</summary>
		public static void PastDemoLimit(int acc)
		{
			for (int i = 0; i < 41; i++)
				Form1.FMain.dataSet1.Tables["Transactions"].Rows.Add(new object[] { null, acc, DateTime.Today, "", "Shop", null, null, -1, -1m, 0, 0, null, null, null, 0 });
		}

		/// <summary>A new document through File > New, with the default currency and the given password.</summary>
		public static Form1 NewDoc(string password = "")
		{
			Form1 main = Form1.FMain;
			main.Modified = false;
			main.CloseFile();
			Answer<NewFile>(d =>
			{
				Field<TextBox>(d, "textBox1").Text = password;
				Field<TextBox>(d, "textBox2").Text = password;
				Ok(d);
			});
			Xunit.Assert.True(main.NewDoc());
			return main;
		}
	}
}
