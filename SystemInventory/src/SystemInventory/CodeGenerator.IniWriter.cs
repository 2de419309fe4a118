/*
 * These are two nested helpers. SectionCollection keeps LicenseRecord objects in a SectionTable
 * keyed by record name, and IniWriter writes INI-style text to a TextWriter. Each
 * SectionCollection member forwards to a static helper, which casts its object argument and makes
 * one call on the table. IniWriter builds each line (section header, key line, comment or blank)
 * from resource strings and its settings, prefixes the current indentation and appends a newline
 * string. Its State gates writing: key lines are allowed only after a section header has moved the
 * writer into Section, and after Close every write throws.
 */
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
			/// <summary>
			/// Reports whatever the underlying SectionTable reports; this collection adds no
			/// locking of its own.
			/// </summary>
			public bool IsSynchronized
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.table.IsSynchronized;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddSection(CodeGenerator.LicenseRecord record)
			{
				// The record itself is passed to the lookup, while it is stored under record.Name.
				if (CodeGenerator.SectionCollection.ContainsSection(this.table, record))
				{
					throw new ArgumentException((string)CodeGenerator.SectionCollection.GetResourceString(3172));
				}
				// Records are keyed by record.Name, so RemoveSection and GetSection must be given
				// that name, not the record.
				CodeGenerator.SectionCollection.AddToTable(this.table, record.Name, record);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void RemoveSection(string name)
			{
				// Takes the name a record was stored under in AddSection.
				this.table.Remove(name);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyTo(Array array, int index)
			{
				// Copies through SectionTable.CopyTo, filling an untyped Array starting at index.
				CodeGenerator.SectionCollection.CopyToTable(this.table, array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyToSections(CodeGenerator.LicenseRecord[] records, int index)
			{
				// Unlike CopyTo, this casts the table to ICollection and calls its CopyTo, so the
				// target is a LicenseRecord array.
				CodeGenerator.SectionCollection.CopyToCollection(this.table, records, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IEnumerator GetEnumerator()
			{
				// The record enumerator from SectionTable is cast to IEnumerator, which is what
				// foreach over this collection uses.
				return (IEnumerator)CodeGenerator.SectionCollection.GetTableEnumerator(this.table);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public SectionCollection()
			{
				// The single table created here is the storage that every member reads and
				// changes.
				this.table = new CodeGenerator.SectionTable();
			}

			/// <summary>
			/// Each static helper below casts its object argument to SectionTable, or to
			/// ICollection, and forwards one call; an argument of another type fails with
			/// InvalidCastException.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSection(object table, object name)
			{
				return ((CodeGenerator.SectionTable)table)[name];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetCount(object table)
			{
				return ((CodeGenerator.SectionTable)table).Count;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSyncRoot(object table)
			{
				return ((CodeGenerator.SectionTable)table).SyncRoot;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ContainsSection(object table, object key)
			{
				return ((CodeGenerator.SectionTable)table).Contains(key);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int id)
			{
				// Returns object, so callers cast the result to string before using it as a
				// message or text fragment.
				return Resources2.ResourceLookup.pAH02liPS(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AddToTable(object table, object key, object value)
			{
				((CodeGenerator.SectionTable)table).Add(key, value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CopyToTable(object table, object array, int index)
			{
				((CodeGenerator.SectionTable)table).CopyTo((Array)array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CopyToCollection(object collection, object array, int index)
			{
				((ICollection)collection).CopyTo((Array)array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetTableEnumerator(object table)
			{
				return ((CodeGenerator.SectionTable)table).GetRecordEnumerator();
			}
		}

		internal partial class IniWriter : IDisposable
		{
			/// <summary>
			/// Setting a value rebuilds indentBuffer, whose text is prefixed to every line written
			/// afterwards; lines already written keep their old indentation.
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
					// Clearing first means going from 4 to 2 leaves exactly two spaces rather than
					// six; for example, Indentation = 3 then makes every later line start with
					// three spaces.
					CodeGenerator.IniWriter.RemoveRange(this.indentBuffer, 0, this.indentBuffer.Length);
					for (int num = 0; num < value; num++)
					{
						CodeGenerator.IniWriter.AppendChar(this.indentBuffer, ' ');
					}
				}
			}

			/// <summary>
			/// Read by FormatValue on each key line; changing it affects only later key lines.
			/// </summary>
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

			/// <summary>
			/// Read-only from outside; WriteSection, WriteSectionWithComment, WriteBlankLine,
			/// WriteComment and Close change it.
			/// </summary>
			public CodeGenerator.WriterState State
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.state;
				}
			}

			/// <summary>
			/// Defaults to ';' and is read each time a comment is formatted, so a change applies to
			/// later lines only.
			/// </summary>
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

			/// <summary>
			/// Defaults to '=' and is placed between two copies of resource string 320 on each key
			/// line.
			/// </summary>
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

			/// <summary>
			/// Null unless the constructor received a StreamWriter.
			/// </summary>
			public Stream BaseStream
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.baseStream;
				}
			}

			/// <summary>
			/// Only a StreamWriter exposes a stream here; any other TextWriter leaves baseStream
			/// null, and that null is what Dispose later passes to CloseStream.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IniWriter(TextWriter writer)
			{
				this.baseWriter = writer;
				StreamWriter streamWriter = writer as StreamWriter;
				if (streamWriter != null)
				{
					this.baseStream = (Stream)CodeGenerator.IniWriter.GetBaseStream(streamWriter);
				}
			}

			/// <summary>
			/// After the writer is closed, the state becomes Closed, so every later write fails in
			/// ThrowIfClosed.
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
				// Returns the wrapped writer's own ToString; for a StringWriter that is the text
				// written so far.
				return this.baseWriter.ToString();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteSection(string name)
			{
				// Allowed from any state except Closed, and moves the writer into Section, which
				// enables the key-writing methods.
				this.ThrowIfClosed();
				this.state = CodeGenerator.WriterState.Section;
				// The header is resource 3292, the name and resource 3298, followed by the
				// indentation prefix and the newline.
				this.WriteTerminatedLine(Resources2.ResourceLookup.pAH02liPS(3292) + name + (string)CodeGenerator.IniWriter.GetResourceString(3298));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteSectionWithComment(string name, string comment)
			{
				this.ThrowIfClosed();
				this.state = CodeGenerator.WriterState.Section;
				// Same header as WriteSection, with the formatted comment appended after the
				// closing part.
				this.WriteTerminatedLine((string)CodeGenerator.IniWriter.ConcatStrings(CodeGenerator.IniWriter.GetResourceString(3292), name, CodeGenerator.IniWriter.GetResourceString(3298), this.FormatComment(comment)));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteKey(string key, string value)
			{
				// Throws unless a section header has already been written, so keys before the
				// first section are rejected.
				this.ValidateState();
				// With defaults and quoting off, key "a" and value "b" give "a", resource 320,
				// '=', resource 320, "b" on one line.
				this.WriteTerminatedLine((string)CodeGenerator.IniWriter.ConcatStrings(new object[]
				{
					key,
					CodeGenerator.IniWriter.GetResourceString(320),
					this.keyValueSeparator,
					CodeGenerator.IniWriter.GetResourceString(320),
					this.FormatValue(value)
				}));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteKeyValueWithComment(string key, string value, string comment)
			{
				this.ValidateState();
				this.WriteTerminatedLine((string)CodeGenerator.IniWriter.ConcatStrings(new object[]
				{
					key,
					CodeGenerator.IniWriter.GetResourceString(320),
					this.keyValueSeparator,
					CodeGenerator.IniWriter.GetResourceString(320),
					this.FormatValue(value),
					this.FormatComment(comment)
				}));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteBlankLine()
			{
				this.ThrowIfClosed();
				// A blank line before any section moves Start to BeforeFirstSection; in the
				// Section state the state stays as it is.
				if (this.state == CodeGenerator.WriterState.Start)
				{
					this.state = CodeGenerator.WriterState.BeforeFirstSection;
				}
				this.WriteTerminatedLine("");
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteComment(string comment)
			{
				this.ThrowIfClosed();
				if (this.state == CodeGenerator.WriterState.Start)
				{
					this.state = CodeGenerator.WriterState.BeforeFirstSection;
				}
				// A null comment still writes an indented, terminated line, but without the
				// comment character.
				if (comment == null)
				{
					this.WriteTerminatedLine("");
				}
				else
				{
					this.WriteTerminatedLine((string)CodeGenerator.IniWriter.ConcatStrings(this.commentChar, Resources2.ResourceLookup.pAH02liPS(320), comment));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				// Passes true, so the writer and the stream are closed and finalization is
				// suppressed.
				CodeGenerator.IniWriter.DisposeWriter(this, true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void Dispose(bool disposing)
			{
				// The writer is closed before its underlying stream; baseStream may be null when
				// the writer was not a StreamWriter. Both are managed objects, so only Dispose
				// closes them, never the finalizer.
				if (!this.disposed)
				{
					if (disposing)
					{
						CodeGenerator.IniWriter.CloseWriter(this.baseWriter);
						CodeGenerator.IniWriter.CloseStream(this.baseStream);
					}
					// Set whether or not disposing, so a later Dispose or finalizer call does
					// nothing.
					this.disposed = true;
					if (disposing)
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
			private string FormatValue(string value)
			{
				if (this.quoteValues)
				{
					return '"' + this.RemoveQuotes(value) + '"';
				}
				else
				{
					return this.RemoveQuotes(value);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void ValidateState()
			{
				// The closed check comes first; after it, only the Section state lets the caller
				// go on writing.
				this.ThrowIfClosed();
				switch (this.state)
				{
				case CodeGenerator.WriterState.Start:
				case CodeGenerator.WriterState.BeforeFirstSection:
					throw new InvalidOperationException((string)CodeGenerator.IniWriter.GetResourceString(3304));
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

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatComment(string comment)
			{
				// A null comment yields "", so a key or section line is written with no trailing
				// comment part.
				if (comment == null)
				{
					return "";
				}
				return string.Concat(
					CodeGenerator.IniWriter.GetResourceString(320),
					this.commentChar,
					Resources2.ResourceLookup.pAH02liPS(320),
					comment);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteIndentedLine(string line)
			{
				// The indentation prefix goes on every line, blank lines included.
				CodeGenerator.IniWriter.WriteText(this.baseWriter, this.indentBuffer.ToString() + line);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteTerminatedLine(string line)
			{
				// The newline string comes from resource 3284, set once at construction, and is
				// added before the indentation prefix is applied.
				this.WriteIndentedLine((string)CodeGenerator.IniWriter.ConcatStrings(line, this.newLine));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string RemoveQuotes(string value)
			{
				// Strips every occurrence of resource string 3410 from the value; Replace on a
				// null value throws NullReferenceException.
				return value.Replace(Resources2.ResourceLookup.pAH02liPS(3410), "");
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int id)
			{
				return Resources2.ResourceLookup.pAH02liPS(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object RemoveRange(object builder, int startIndex, int length)
			{
				return ((StringBuilder)builder).Remove(startIndex, length);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object AppendChar(object builder, char value)
			{
				return ((StringBuilder)builder).Append(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetBaseStream(object writer)
			{
				return ((StreamWriter)writer).BaseStream;
			}

			/// <summary>
			/// Always equals the number of spaces in indentBuffer, because only the Indentation
			/// setter changes either one.
			/// </summary>
			private int indentLevel;

			private bool quoteValues;

			private CodeGenerator.WriterState state;

			private char commentChar = ';';

			private char keyValueSeparator = '=';

			private TextWriter baseWriter;

			private string newLine = (string)CodeGenerator.IniWriter.GetResourceString(3284);

			/// <summary>
			/// Holds the indentation text prefixed to each line; empty until Indentation is set.
			/// </summary>
			private StringBuilder indentBuffer = new StringBuilder();

			/// <summary>
			/// Captured only from a StreamWriter; closed by Dispose after the writer.
			/// </summary>
			private Stream baseStream;

			private bool disposed;
		}
	}
}
