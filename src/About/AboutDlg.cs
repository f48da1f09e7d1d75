/*
 * Fills the About dialog when it loads. It shows the translated application name wrapped to the
 * form's width, the entry assembly's version, the target framework and runtime, a contact line,
 * and an optional read-only list of libraries. The list merges the assemblies already loaded with
 * those reached by walking references out from the entry assembly. Only non-system assemblies that
 * come after the entry assembly are kept, and references that failed to load are added with a "!!"
 * prefix. The list box stays hidden unless it ends up with text, and the form grows to fit it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Versioning;
using System.Text;
using System.Windows.Forms;
using Telbetec.Translations;

namespace Telbetec.About
{
	internal partial class AboutDlg : Form
	{
		public AboutDlg() => this.InitializeComponent();

		private void About_Load(object sender, EventArgs e)
		{
			var entry = Assembly.GetEntryAssembly();
			var assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			// Filled by GetAssemblies with the references that could not be loaded.
			var missing = new List<AssemblyName>(5);
			foreach (var a in GetAssemblies(missing))
			{
				if (!assemblies.Contains(a))
				{
					assemblies.Add(a);
				}
			}
			var first = true;
			var i = 0;
			// Every item up to and including the entry assembly is dropped. After it, further
			// copies of the entry assembly and system libraries are dropped. If the entry assembly
			// is not in the list at all, every item is removed.
			while (assemblies.Count > i)
			{
				var remove = false;
				if (first)
				{
					remove = true;
					if (assemblies[i] == entry)
					{
						first = false;
					}
				}
				else if (assemblies[i] == entry)
				{
					remove = true;
				}
				else
				{
					remove = this.IsSystemLibrary(assemblies[i]);
				}
				if (remove)
				{
					assemblies.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			// assemblyName is the entry assembly's name here and each listed library's name below.
			var assemblyName = entry.GetName();
			this.Format(this.applicationName, MyLang.ApplicationName);
			this.version.Text = string.Format("{0}: {1}", MyLang.Version, assemblyName.Version);
			var ver = string.Empty;
			var attributes = entry.GetCustomAttributes(typeof(TargetFrameworkAttribute), false);
			if ((attributes != null) && (attributes.Length == 1))
			{
				var attribute = attributes[0] as TargetFrameworkAttribute;
				if (attribute != null)
				{
					ver = attribute.FrameworkDisplayName;
				}
			}
			// Without a single TargetFrameworkAttribute name, the runtime version is cut to
			// major.minor, so 4.0.30319.42000 gives "4.0". With fewer than two dots, ver becomes
			// null.
			if (string.IsNullOrWhiteSpace(ver))
			{
				ver = Environment.Version.ToString();
				var index = ver.IndexOf('.');
				if (index > 0)
				{
					index = ver.IndexOf('.', index + 1);
				}
				if (index > 0)
				{
					ver = string.Format("{0}: {1}", MyLang.Framework, ver.Substring(0, index));
				}
				else
				{
					ver = null;
				}
			}
			// Appending to null yields just this text, so the runtime line is shown in every case.
			ver += string.Format("\n   [runtime: {0}]", Environment.Version);
			this.framework.Text = ver;
			this.contact.Text = MyLang.Contact;
			this.libraries.Enabled = false;
			this.libraries.Visible = false;

			// Libraries
			if ((assemblies == null) || (assemblies.Count < 1))
			{
				// With nothing left to list, the box stays hidden and the form keeps its size.
				return;
			}
			var libraryList = new StringBuilder(128 * (assemblies.Count + missing.Count));
			foreach (var assembly in assemblies)
			{
				assemblyName = assembly.GetName();
				// Entries with an empty manifest module name, a 0.0 version or an angle-bracketed
				// module name are not listed.
				if (string.IsNullOrEmpty(assembly.ManifestModule.Name) || (assemblyName.Version == new Version()))
				{
					continue;
				}
				if (assembly.ManifestModule.Name.StartsWith("<") && assembly.ManifestModule.Name.EndsWith(">"))
				{
					continue;
				}

				_ = libraryList.Append(assembly.ManifestModule.Name);
				_ = libraryList.Append(" [").Append(MyLang.Version).Append(": ").Append(assemblyName.Version).AppendLine("]");
			}
			foreach (var name in missing)
			{
				_ = libraryList.Append("!! ").Append(name.Name);
				_ = libraryList.Append(" [").Append(MyLang.Version).Append(": ").Append(name.Version).AppendLine("]");
			}
			// Trim drops the trailing newline from the last AppendLine.
			this.libraries.Text = libraryList.ToString().Trim();
			if (string.IsNullOrEmpty(this.libraries.Text))
			{
				return;
			}
			this.libraries.Enabled = true;
			this.libraries.Visible = true;
			this.libraries.ScrollBars = ScrollBars.Vertical;
			// The form grows by the box height plus the gap between the logo's bottom and the OK
			// button's top. With the designer layout that is 60 + 14 = 74.
			var height = this.ok.Top - this.logo.Top - this.logo.Height;
			this.Height += this.libraries.Height + height;
		}

		/// <summary>
		/// Assemblies that are null, in the GAC, blank-named, or named like System, Microsoft.,
		/// Windows. or Accessibility count as system libraries. Otherwise, any exported type in a
		/// System namespace or in a CommonLanguageRuntimeLibrary module makes the assembly count as
		/// one.
		/// </summary>
		private bool IsSystemLibrary(Assembly assembly)
		{
			if (assembly == null)
			{
				return true;
			}
			if (assembly.GlobalAssemblyCache)
			{
				return true;
			}
			var name = assembly.GetName().Name;
			if (string.IsNullOrWhiteSpace(name))
			{
				return true;
			}
			if (name.StartsWith("System.") || (name == "System"))
			{
				return true;
			}
			if (name.Contains("Microsoft."))
			{
				return true;
			}
			if (name.Contains("Windows."))
			{
				return true;
			}
			if (name.StartsWith("Accessibility.") || (name == "Accessibility"))
			{
				return true;
			}
			// GetExportedTypes throws for dynamic assemblies and for assemblies whose dependencies
			// fail to load; such an assembly is not taken for a system library.
			Type[] types;
			try
			{
				types = assembly.GetExportedTypes();
			}
			catch
			{
				return false;
			}
			foreach (var type in types)
			{
				if ((type.Namespace != null) && type.Namespace.StartsWith("System"))
				{
					return true;
				}
				if (type.Module.ScopeName == "CommonLanguageRuntimeLibrary")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Walks references depth-first with a stack and yields lazily, so loading happens as the
		/// caller enumerates. Each reference's full name is recorded once, whether it loaded or
		/// failed, so it is never retried. missing may be null.
		/// </summary>
		public static IEnumerable<Assembly> GetAssemblies(IList<AssemblyName> missing)
		{
			var items = new List<string>();
			var pile = new Stack<Assembly>();
			pile.Push(Assembly.GetEntryAssembly());
			while (pile.Count > 0)
			{
				var assembly = pile.Pop();
				yield return assembly;
				foreach (var assemblyName in assembly.GetReferencedAssemblies())
				{
					try
					{
						if (!items.Contains(assemblyName.FullName))
						{
							pile.Push(Assembly.Load(assemblyName));
							items.Add(assemblyName.FullName);
						}
					}
					catch
					{
						missing?.Add(assemblyName);
						items.Add(assemblyName.FullName);
					}
				}
			}
		}

		/// <summary>
		/// Wraps words greedily, measuring each candidate by assigning it to the label and reading
		/// its Width. When a word overflows, a line break is inserted before it if the word alone
		/// fits; otherwise the word is appended after a space.
		/// </summary>
		private void Format(Label label, string source)
		{
			var result = string.Empty;
			var allowedWidth = this.Width - label.Left - 15;
			while (!string.IsNullOrEmpty(source))
			{
				var word = AboutDlg.GetWord(ref source);
				if (string.IsNullOrEmpty(result))
				{
					label.Text = word;
				}
				else
				{
					label.Text = string.Format("{0} {1}", result, word);
				}
				if (label.Width < allowedWidth)
				{
					result = label.Text;
					continue;
				}
				if (!string.IsNullOrEmpty(result))
				{
					label.Text = word;
					if (label.Width < allowedWidth)
					{
						result = string.Format("{0}\n{1}", result, word);
					}
					else
					{
						result = string.Format("{0} {1}", result, word);
					}
				}
				else
				{
					result = label.Text;
				}
			}
			label.Text = result;
		}

		/// <summary>
		/// Returns the text before the first space and removes it, together with that space, from
		/// source in the finally block. "Ab cd" returns "Ab" and leaves "cd". A leading space gives
		/// an empty word. With no space left, source becomes null, which ends the loop in Format.
		/// </summary>
		private static string GetWord(ref string source)
		{
			if (string.IsNullOrEmpty(source))
			{
				return source;
			}
			var index = source.IndexOf(' ');
			if (index < 0)
			{
				try
				{
					return source;
				}
				finally
				{
					source = null;
				}
			}
			if (index == 0)
			{
				source = source.Remove(0, 1);
				return "";
			}
			try
			{
				return source.Substring(0, index);
			}
			finally
			{
				source = source.Remove(0, index + 1);
			}
		}

		private void OK_Click(object sender, EventArgs e) => this.DialogResult = DialogResult.OK;
	}
}
