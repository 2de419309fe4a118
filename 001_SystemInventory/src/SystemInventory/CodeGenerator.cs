using System;
using System.Reflection.Emit;
using System.IO;
using System.Text;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Linq;
namespace SystemInventory
{
	internal sealed partial class CodeGenerator
	{
		internal partial class SectionCollection : ICollection, IEnumerable
		{
			public bool IsSynchronized
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.table.IsSynchronized;
				}
			}

			/// <summary>
			/// Names must be unique; adding a record whose key is already present throws
			/// ArgumentException and leaves the table unchanged.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddSection(CodeGenerator.LicenseRecord e)
			{
				// The record itself is passed to the lookup, while it is stored under e.Name.
				bool flag = CodeGenerator.SectionCollection.ContainsSection(this.table, e);
				if (flag)
				{
					throw new ArgumentException((string)CodeGenerator.SectionCollection.GetResourceString(3172));
				}
				CodeGenerator.SectionCollection.AddToTable(this.table, e.Name, e);
			}

			/// <summary>
			/// Removes by name; the table's own Remove decides what happens when the name is
			/// missing.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void RemoveSection(string e)
			{
				this.table.Remove(e);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyTo(Array e, int o)
			{
				CodeGenerator.SectionCollection.CopyToTable(this.table, e, o);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyToSections(CodeGenerator.LicenseRecord[] e, int o)
			{
				CodeGenerator.SectionCollection.CopyToCollection(this.table, e, o);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IEnumerator GetEnumerator()
			{
				return (IEnumerator)CodeGenerator.SectionCollection.GetTableEnumerator(this.table);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public SectionCollection()
			{
				this.table = new CodeGenerator.SectionTable();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSection(object e, object o)
			{
				return ((CodeGenerator.SectionTable)e)[o];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetCount(object e)
			{
				return ((CodeGenerator.SectionTable)e).Count;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSyncRoot(object e)
			{
				return ((CodeGenerator.SectionTable)e).SyncRoot;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ContainsSection(object e, object o)
			{
				return ((CodeGenerator.SectionTable)e).Contains(o);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int e)
			{
				return Resources2.ResourceLookup.pAH02liPS(e);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AddToTable(object e, object o, object a)
			{
				((CodeGenerator.SectionTable)e).Add(o, a);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CopyToTable(object e, object o, int a)
			{
				((CodeGenerator.SectionTable)e).CopyTo((Array)o, a);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CopyToCollection(object e, object o, int a)
			{
				((ICollection)e).CopyTo((Array)o, a);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetTableEnumerator(object e)
			{
				return ((CodeGenerator.SectionTable)e).GetRecordEnumerator();
			}
		}

		internal partial class IniWriter : IDisposable
		{
			/// <summary>
			/// Values below zero throw; the buffer is rebuilt with one space per level, so 4 gives
			/// four leading spaces on every later line.
			/// </summary>
			public int Indentation
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.indentLevel;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					if (value < 0)
					{
						throw new ArgumentException((string)CodeGenerator.IniWriter.GetResourceString(3226));
					}
					this.indentLevel = value;
					// Clearing first keeps a smaller value from leaving old spaces behind.
					CodeGenerator.IniWriter.RemoveRange(this.indentBuffer, 0, this.indentBuffer.Length);
					for (int num = 0; num < value; num++)
					{
						CodeGenerator.IniWriter.AppendChar(this.indentBuffer, ' ');
					}
				}
			}

			public bool QuoteValues
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.quoteValues;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.quoteValues = value;
				}
			}

			public CodeGenerator.WriterState State
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.state;
				}
			}

			public char CommentChar
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.commentChar;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.commentChar = value;
				}
			}

			public char KeyValueSeparator
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.keyValueSeparator;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.keyValueSeparator = value;
				}
			}

			public Stream BaseStream
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.baseStream;
				}
			}

			/// <summary>
			/// Writes through the given TextWriter; BaseStream is captured only when it is a
			/// StreamWriter and otherwise stays null.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IniWriter(TextWriter e)
			{
				this.baseWriter = e;
				StreamWriter streamWriter = e as StreamWriter;
				if (streamWriter != null)
				{
					this.baseStream = (Stream)CodeGenerator.IniWriter.GetBaseStream(streamWriter);
				}
			}

			/// <summary>
			/// Closes the underlying writer and marks the state Closed, after which every write
			/// method throws InvalidOperationException.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Close()
			{
				CodeGenerator.IniWriter.CloseWriter(this.baseWriter);
				this.state = CodeGenerator.WriterState.Closed;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Flush()
			{
				CodeGenerator.IniWriter.FlushWriter(this.baseWriter);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override string ToString()
			{
				return this.baseWriter.ToString();
			}

			/// <summary>
			/// Writing a header moves the state to Section, which is what later key writes need;
			/// the name is placed between two looked-up strings and is not checked or escaped.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteSection(string e)
			{
				this.ThrowIfClosed();
				this.state = CodeGenerator.WriterState.Section;
				this.WriteTerminatedLine(Resources2.ResourceLookup.pAH02liPS(3292) + e + (string)CodeGenerator.IniWriter.GetResourceString(3298));
			}

			/// <summary>
			/// Also moves the state to Section, then adds a formatted comment after the header on
			/// the same line.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteKeyWithComment(string e, string o)
			{
				this.ThrowIfClosed();
				this.state = CodeGenerator.WriterState.Section;
				this.WriteTerminatedLine((string)CodeGenerator.IniWriter.ConcatStrings(CodeGenerator.IniWriter.GetResourceString(3292), e, CodeGenerator.IniWriter.GetResourceString(3298), this.FormatComment(o)));
			}

			/// <summary>
			/// The key, one looked-up string on each side of the separator, then the formatted
			/// value, are joined into one line.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteKey(string e, string o)
			{
				this.ValidateState();
				this.WriteTerminatedLine((string)CodeGenerator.IniWriter.ConcatStrings(new object[]
				{
					e,
					CodeGenerator.IniWriter.GetResourceString(320),
					this.keyValueSeparator,
					CodeGenerator.IniWriter.GetResourceString(320),
					this.FormatValue(o)
				}));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteKeyValueWithComment(string e, string o, string a)
			{
				this.ValidateState();
				this.WriteTerminatedLine((string)CodeGenerator.IniWriter.ConcatStrings(new object[]
				{
					e,
					CodeGenerator.IniWriter.GetResourceString(320),
					this.keyValueSeparator,
					CodeGenerator.IniWriter.GetResourceString(320),
					this.FormatValue(o),
					this.FormatComment(a)
				}));
			}

			/// <summary>
			/// A blank line at Start moves the state to BeforeFirstSection but does not permit
			/// keys.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteBlankLine()
			{
				this.ThrowIfClosed();
				if (this.state == CodeGenerator.WriterState.Start)
				{
					this.state = CodeGenerator.WriterState.BeforeFirstSection;
				}
				this.WriteTerminatedLine("");
			}

			/// <summary>
			/// A null comment writes an empty line rather than a comment marker; like a blank line,
			/// it moves Start to BeforeFirstSection.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteComment(string e)
			{
				this.ThrowIfClosed();
				if (this.state == CodeGenerator.WriterState.Start)
				{
					this.state = CodeGenerator.WriterState.BeforeFirstSection;
				}
				if (e == null)
				{
					this.WriteTerminatedLine("");
				}
				else
				{
					this.WriteTerminatedLine((string)CodeGenerator.IniWriter.ConcatStrings(this.commentChar, Resources2.ResourceLookup.pAH02liPS(320), e));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				CodeGenerator.IniWriter.DisposeWriter(this, true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void Dispose(bool e)
			{
				// The writer is closed before its underlying stream; baseStream may be null when
				// the writer was not a StreamWriter. Both are managed objects, so only Dispose
				// closes them, never the finalizer.
				if (!this.disposed)
				{
					if (e)
					{
						CodeGenerator.IniWriter.CloseWriter(this.baseWriter);
						CodeGenerator.IniWriter.CloseStream(this.baseStream);
					}
					this.disposed = true;
					if (e)
					{
						CodeGenerator.IniWriter.SuppressFinalize(this);
					}
				}
			}

			/// <summary>
			/// Runs the same cleanup with a false argument, so the writer, the stream and the final
			/// call in Dispose(bool) are skipped here.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			~IniWriter()
			{
				CodeGenerator.IniWriter.DisposeWriter(this, false);
			}

			/// <summary>
			/// With quoting on, RemoveQuotes runs over the value first and the result is then wrapped,
			/// so the added quotes stay.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatValue(string e)
			{
				string result;
				if (this.quoteValues)
				{
					result = '"' + this.RemoveQuotes(e) + '"';
				}
				else
				{
					result = this.RemoveQuotes(e);
				}
				return result;
			}

			/// <summary>
			/// Key/value lines are allowed only once a section header has been written; Start and
			/// BeforeFirstSection both throw, so a file can open with comments and blank lines but
			/// not with keys.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void ValidateState()
			{
				this.ThrowIfClosed();
				switch (this.state)
				{
				case CodeGenerator.WriterState.Start:
				case CodeGenerator.WriterState.BeforeFirstSection:
					throw new InvalidOperationException((string)CodeGenerator.IniWriter.GetResourceString(3304));
				// Only reached if the state checked by ThrowIfClosed were changed in between; both
				// paths report closing with the same message.
				case CodeGenerator.WriterState.Closed:
					throw new InvalidOperationException((string)CodeGenerator.IniWriter.GetResourceString(3366));
				case CodeGenerator.WriterState.Section:
					return;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void ThrowIfClosed()
			{
				if (this.state == CodeGenerator.WriterState.Closed)
				{
					throw new InvalidOperationException((string)CodeGenerator.IniWriter.GetResourceString(3366));
				}
			}

			/// <summary>
			/// A null comment gives an empty string, so callers can pass null to write the line
			/// without a comment.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatComment(string e)
			{
				if (e == null)
				{
					return "";
				}
				object[] array = new object[4];
				array[0] = CodeGenerator.IniWriter.GetResourceString(320);
				array[1] = this.commentChar;
				array[2] = Resources2.ResourceLookup.pAH02liPS(320);
				array[3] = e;
				return string.Concat(array);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteIndentedLine(string e)
			{
				CodeGenerator.IniWriter.WriteText(this.baseWriter, this.indentBuffer.ToString() + e);
			}

			/// <summary>
			/// The newline is appended before indentation is prefixed, so every line, including
			/// blank ones, carries the current indentation.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteTerminatedLine(string e)
			{
				this.WriteIndentedLine((string)CodeGenerator.IniWriter.ConcatStrings(e, this.newLine));
			}

			/// <summary>
			/// Every occurrence of the looked-up text is removed, not just one at each end.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private string RemoveQuotes(string e)
			{
				return e.Replace(Resources2.ResourceLookup.pAH02liPS(3410), "");
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int e)
			{
				return Resources2.ResourceLookup.pAH02liPS(e);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object RemoveRange(object e, int o, int a)
			{
				return ((StringBuilder)e).Remove(o, a);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object AppendChar(object e, char o)
			{
				return ((StringBuilder)e).Append(o);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetBaseStream(object e)
			{
				return ((StreamWriter)e).BaseStream;
			}

			private int indentLevel;

			private bool quoteValues;

			private CodeGenerator.WriterState state;

			/// <summary>
			/// Comment character and separator default to ';' and '=' and can be changed between
			/// writes; changes affect only later lines.
			/// </summary>
			private char commentChar = ';';

			private char keyValueSeparator = '=';

			private TextWriter baseWriter;

			private string newLine = (string)CodeGenerator.IniWriter.GetResourceString(3284);

			private StringBuilder indentBuffer = new StringBuilder();

			private Stream baseStream;

			private bool disposed;
		}
	}
}
