using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using Transcribent;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Transcribent.Tests
{
	/// <summary>
	/// Starts the program's main window on archives of the test's own, and answers its modal
	/// dialogs the way a person would: fill the boxes, press the button.
	/// </summary>
	static class Ui
	{
		public static string Folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";

		public static StartForm Start(string archives, Action<StartupDialog> answer = null)
		{
			File.WriteAllText(Folder + "Xml/Archieven.xml", "<Archieven><Transcribenten>" + archives + "</Archieven>");
			File.Delete(Folder + "Xml/Transcribent.xml");
			return Show(answer);
		}

		/// <summary>Starts the main window on the files as they are, answering the start dialog.</summary>
		public static StartForm Show(Action<StartupDialog> answer = null)
		{
			Directory.SetCurrentDirectory(Folder);
			Answer<StartupDialog>(answer ?? (d => Press(d, "okButton")));
			StartForm form = new StartForm();
			// the test host leaves the slash off the program's folder
			form.GetType().GetField("path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, Folder);
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>Acts on the next form of type T that opens, from within its modal loop.</summary>
		public static void Answer<T>(Action<T> act) where T : Form
		{
			Answer(f => f is T, f => act((T) f));
		}

		/// <summary>Answers the next message boxes, one after the other, with the given buttons.</summary>
		public static void AnswerMessage(params DialogResult[] results)
		{
			Answer(IsDialogOfMono, f =>
			{
				if (results.Length > 1) AnswerMessage(results.Skip(1).ToArray());
				f.DialogResult = results[0];
			});
		}

		/// <summary>Answers the next open file dialog with the given file.</summary>
		public static void AnswerFile(FileDialog dialog, string file)
		{
			Answer(IsDialogOfMono, f =>
			{
				Get<ComboBox>(dialog, "fileNameComboBox").Text = file;
				Get<Button>(dialog, "openSaveButton").PerformClick();
			});
		}

		static bool IsDialogOfMono(Form f)
		{
			return f.GetType().Assembly == typeof(Form).Assembly && f.DialogResult == DialogResult.None;
		}

		public static Timer Answer(Predicate<Form> which, Action<Form> act, bool every = false)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (which(f) && f.Visible)
					{
						if (!every) timer.Stop();
						act(f);
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}

		/// <summary>Acts on the context menu while it is up, after closing it as a click outside would.
		/// Mono's menu loop runs no timers, so the answer is posted to the window from another thread.</summary>
		public static void AnswerMenu(Control window, ContextMenu menu, Action<ContextMenu> act)
		{
			new System.Threading.Thread(() =>
			{
				System.Threading.Thread.Sleep(300);
				window.BeginInvoke(new MethodInvoker(() =>
				{
					menu.GetType().GetMethod("Hide", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null);
					act(menu);
				}));
			}).Start();
		}

		/// <summary>Answers every message box with the given button until the timer is stopped, keeping their texts.</summary>
		public static Timer AnswerAll(DialogResult result, System.Collections.Generic.List<string> asked)
		{
			return Answer(IsDialogOfMono, f => { asked.Add(Get<string>(f, "msgbox_text")); f.DialogResult = result; }, true);
		}

		/// <summary>Types the text into the control key by key, as the keyboard would.</summary>
		public static void Type(Control control, string text)
		{
			foreach (char c in text)
			{
				Send(control, 0x0100, (int) (Keys) char.ToUpper(c), 0); // WM_KEYDOWN
				Send(control, 0x0102, c, 0); // WM_CHAR
				Send(control, 0x0101, (int) (Keys) char.ToUpper(c), 0); // WM_KEYUP
			}
		}

		/// <summary>Double-clicks the box on the character at the index, as the mouse would.</summary>
		public static void DoubleClick(RichTextBox box, int index)
		{
			System.Drawing.Point p = box.GetPositionFromCharIndex(index);
			int at = (p.Y + 3) << 16 | (p.X + 1);
			foreach (int message in new[] { 0x0201, 0x0202, 0x0203, 0x0202 }) // down, up, double, up
			{
				Send(box, message, message == 0x0202 ? 0 : 1, at);
			}
		}

		static void Send(Control control, int message, int wParam, int lParam)
		{
			Message m = Message.Create(control.Handle, message, (IntPtr) wParam, (IntPtr) lParam);
			typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { m });
			Application.DoEvents();
		}

		public static RichTextBox Box(StartForm form)
		{
			return Get<RichTextBox>(form, "transcriptieBox");
		}

		public static XmlNode Folio(StartForm form)
		{
			return Get<XmlNode>(form, "activeFolio");
		}

		public static void Press(Form form, string button)
		{
			Get<Button>(form, button).PerformClick();
		}

		public static T Get<T>(object o, string field)
		{
			for (Type t = o.GetType(); ; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if (f != null) return (T) f.GetValue(o);
			}
		}

		public static object Call(object o, string method, params object[] args)
		{
			return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(o, args);
		}

		/// <summary>Closes the window, answering its question (quit? or save?) with the given button.</summary>
		public static void Close(StartForm form, DialogResult answer = DialogResult.OK)
		{
			AnswerMessage(answer);
			form.Close();
			form.Dispose();
		}
	}
}
