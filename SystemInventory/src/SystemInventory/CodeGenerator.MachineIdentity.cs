/*
 * Builds hardware identity strings for the machine from Windows native calls, plus a set of
 * object-typed wrappers around BigNumber arithmetic. NetworkAdapterReader asks iphlpapi for the
 * adapter list in an unmanaged buffer, grows the buffer once if the first call reports it is too
 * small, and formats the hardware address bytes of either the first adapter or every adapter in
 * the chain. DiskSerialReader opens device paths one after another and sends a storage property
 * query, returning the first non-empty serial it finds or a looked-up fallback string. Both
 * readers free their unmanaged buffers themselves on the normal paths and swallow exceptions
 * raised inside their try blocks. DynamicOps casts its object arguments to BigNumber and forwards
 * them to operators and helpers defined elsewhere.
 */
namespace SystemInventory
{
    internal sealed partial class CodeGenerator
    {
        /// <summary>
        /// Holds static helpers that read adapter hardware addresses, so the reads need no instance
        /// of the type.
        /// </summary>
        internal class NetworkAdapterReader
        {
            /// <summary>
            /// GetAdaptersInfo fills the buffer with a linked list of adapter records. When the
            /// buffer is too small, it writes the needed byte count back through sizePointer, and
            /// both readers use that count for their second attempt.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
            public static extern int GetAdaptersInfo(nint adapterInfo, ref long sizePointer);
            /// <summary>
            /// Returns the hardware address of only the first record in the adapter list, with each
            /// byte formatted by the looked-up format string and the pieces joined. A nonzero API
            /// result or an exception leaves the result empty.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static string ReadPrimaryAdapterAddress()
            {
                string address = string.Empty;
                try
                {
                    // The first buffer holds one marshalled record of the same type the buffer is
                    // later read as. That fits only a single adapter, so machines with more
                    // adapters take the grow path below.
                    long bufferSize = GetNativeSize(ToSystemType(ResolveTypeHandle(33554499)));
                    nint buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(new System.IntPtr(bufferSize));
                    int result = GetAdaptersInfo(buffer, ref bufferSize);
                    // A result of 111 is handled as "buffer too small": bufferSize now holds the
                    // size the API asked for, so the block is reallocated to that size and the
                    // call is repeated once. If the second call also fails, the else-less branch
                    // below frees the buffer.
                    if (result == 111)
                    {
                        // ReAllocHGlobal may move the block, so buffer must take the returned
                        // pointer before the retry and before the later free.
                        buffer = ReallocateMemory(buffer, new System.IntPtr(bufferSize));
                        result = GetAdaptersInfo(buffer, ref bufferSize);
                    }
                    if (result != 0)
                    {
                        FreeMemory(buffer);
                    }
                    else
                    {
                        // Only the head record is read and its Next pointer is ignored, so with
                        // several adapters this reports whichever adapter the API lists first.
                        AdapterInfo adapter = (AdapterInfo)ReadStructure(buffer, ToSystemType(ResolveTypeHandle(33554499)));
                        // AddressLength bounds the loop, so only the leading, meaningful bytes of
                        // the fixed Address array are used. For a 6-byte address the result is six
                        // formatted pieces joined with no separator.
                        for (int index = 0; index < adapter.AddressLength; index++)
                        {
                            address += adapter.Address[index].ToString((string)LookupText(996));
                        }
                        FreeMemory(buffer);
                    }
                }
                catch
                {
                }
                if (AreStringsEqual(address, string.Empty))
                {
                    address = "";
                }
                return address;
            }
            /// <summary>
            /// Works like ReadPrimaryAdapterAddress but walks the whole chain through each record's
            /// Next pointer, adding one formatted address per adapter in API order. If the API
            /// fails, the list stays empty. If an exception occurs partway through the walk, the
            /// entries already added are kept.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static string[] ReadAdapterAddresses()
            {
                System.Collections.Generic.List<string> addresses = new System.Collections.Generic.List<string>();
                string address = string.Empty;
                try
                {
                    // Sizes the buffer the same way as the primary reader, but resolves the type
                    // handle directly instead of through the local wrappers.
                    long bufferSize = GetNativeSize(System.Type.GetTypeFromHandle(App.Licensing.Resolution.HandleResolver.ResolveTypeHandle(33554499)));
                    nint buffer = AllocateMemory(new System.IntPtr(bufferSize));
                    int result = GetAdaptersInfo(buffer, ref bufferSize);
                    if (result == 111)
                    {
                        buffer = ReallocateMemory(buffer, new System.IntPtr(bufferSize));
                        result = GetAdaptersInfo(buffer, ref bufferSize);
                    }
                    if (result != 0)
                    {
                        FreeMemory(buffer);
                    }
                    else
                    {
                        // current moves through the chain while buffer keeps the start of the
                        // block, and the start is what FreeMemory must receive. All records are
                        // written inside that one allocation.
                        nint current = buffer;
                        do
                        {
                            // Reset for each adapter so addresses do not pile up across records.
                            address = string.Empty;
                            AdapterInfo adapter = (AdapterInfo)ReadStructure(current, ToSystemType(ResolveTypeHandle(33554499)));
                            for (int index = 0; index < adapter.AddressLength; index++)
                            {
                                address += adapter.Address[index].ToString(EncodingHelpers.CharacterMap.GetString(996));
                            }
                            addresses.Add(address);
                            // A zero Next pointer marks the last record and ends the do-while.
                            current = adapter.Next;
                        }
                        while (current != System.IntPtr.Zero);
                        FreeMemory(buffer);
                    }
                }
                catch
                {
                }
                // This runs outside the try, so it also runs after a swallowed exception and
                // returns whatever entries were collected.
                return (string[])ToStringArray(addresses);
            }
            /// <summary>
            /// The instance constructor runs InitializeInstance for each new object. The static
            /// constructor below runs InitializeStaticState once, before the first static member
            /// such as ReadAdapterAddresses is used.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public NetworkAdapterReader()
            {
                InitializeInstance();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            static NetworkAdapterReader()
            {
                InitializeStaticState();
            }
            /// <summary>
            /// Both readers pass the same token when sizing the buffer and when reading it, which
            /// keeps the allocated size and the marshalled layout consistent.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static System.RuntimeTypeHandle ResolveTypeHandle(int token)
            {
                return App.Licensing.Resolution.HandleResolver.ResolveTypeHandle(token);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static System.Type ToSystemType(System.RuntimeTypeHandle handle)
            {
                return System.Type.GetTypeFromHandle(handle);
            }
            /// <summary>
            /// Returns the unmanaged size of the type's marshalled layout, which can differ from
            /// its managed size. This is the byte count used for the first allocation.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int GetNativeSize(System.Type type)
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(type);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static nint ReallocateMemory(nint memory, nint size)
            {
                return System.Runtime.InteropServices.Marshal.ReAllocHGlobal(memory, size);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ReadStructure(nint pointer, System.Type type)
            {
                return System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, type);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object LookupText(int id)
            {
                return EncodingHelpers.CharacterMap.GetString(id);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void FreeMemory(nint memory)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(memory);
            }
            /// <summary>
            /// Casting both sides to string makes == compare contents instead of object references.
            /// A non-string argument throws InvalidCastException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AreStringsEqual(object left, object right)
            {
                return (string)left == (string)right;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static nint AllocateMemory(nint size)
            {
                return System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            }
            /// <summary>
            /// Expects a List&lt;string&gt;, and any other object throws on the cast. The array is
            /// a snapshot, so later changes to the list do not appear in it.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ToStringArray(object list)
            {
                return ((System.Collections.Generic.List<string>)list).ToArray();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void InitializeInstance()
            {
                Bootstrap.Bootstrapper.EmptyHook();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void InitializeStaticState()
            {
                Bootstrap3.DiagnosticsHelper.WriteTrace();
            }
        }
        internal partial class DiskSerialReader
        {
            /// <summary>
            /// No CharSet is given, so the path is marshalled as ANSI and the runtime binds to the
            /// ANSI variant of CreateFile.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CreateFile")]
            private static extern nint CreateFile(string fileName, uint desiredAccess, int shareMode, nint securityAttributes, int creationDisposition, int flagsAndAttributes, nint templateFile);
            [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
            private static extern bool CloseHandle(nint handle);
            /// <summary>
            /// SetLastError is set, so the error code of a failed call can be read with
            /// Marshal.GetLastWin32Error. outBuffer is a raw pointer that the caller allocates and
            /// frees.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
            internal static extern bool DeviceIoControl(nint device, uint ioControlCode, nint inBuffer, uint inBufferSize, [System.Runtime.InteropServices.Out] nint outBuffer, uint outBufferSize, ref uint bytesReturned, nint overlapped);
            /// <summary>
            /// Tries up to 16 device indices and returns the serial text of the first one whose
            /// storage query succeeds with a nonzero serial offset and non-empty text. If no index
            /// qualifies, or an exception occurs, the looked-up fallback label is returned.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static string ReadDiskSerial()
            {
                try
                {
                    // The probe count is fixed: indices 0 through 15 are tried, and the loop ends
                    // early only by returning.
                    int driveCount = 16;
                    for (int driveIndex = 0; driveIndex < driveCount; driveIndex++)
                    {
                        // The path is a looked-up prefix with the decimal index appended, so index
                        // 3 gives the prefix followed by "3".
                        string devicePath = (string)ConcatStrings(EncodingHelpers.CharacterMap.GetString(2376), driveIndex.ToString());
                        nint handle;
                        // Outside Windows NT, the fixed path from LookupLabel(2414) is opened with
                        // different share and creation arguments. That path does not depend on
                        // driveIndex, so every iteration opens the same target.
                        if (((System.OperatingSystem)GetOperatingSystem()).Platform != System.PlatformID.Win32NT)
                        {
                            handle = CreateFile((string)LookupLabel(2414), 0u, 0, System.IntPtr.Zero, 1, 0, System.IntPtr.Zero);
                        }
                        else
                        {
                            // Zero desired access asks for no read or write rights; the handle is
                            // used only for the control call below.
                            handle = CreateFile(devicePath, 0u, 3, System.IntPtr.Zero, 3, 0, System.IntPtr.Zero);
                        }
                        // ToHandleValue narrows the handle to int, and a failed open comes back as
                        // -1, so only a valid handle gets the query.
                        if (ToHandleValue(handle) != -1)
                        {
                            // Both query fields stay at the zero value of their enums. The struct
                            // is marshalled into an unmanaged block sized from the resolved type,
                            // so the call receives the native layout.
                            DeviceQuery query = default(DeviceQuery);
                            query.PropertyId = default(StoragePropertyId);
                            query.QueryType = default(StorageQueryType);
                            uint querySize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(ToSystemType(App.Licensing.Resolution.HandleResolver.ResolveTypeHandle(33554504)));
                            nint queryBuffer = AllocateBuffer((int)querySize);
                            WriteStructure(query, queryBuffer, true);
                            // The output buffer is a fixed 1024 bytes and that same length is
                            // passed to DeviceIoControl, so the descriptor and its strings must
                            // fit in it.
                            System.IntPtr outputBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);
                            uint bytesReturned = 0u;
                            if (DeviceIoControl(handle, 2954240u, queryBuffer, querySize, outputBuffer, 1024u, ref bytesReturned, System.IntPtr.Zero))
                            {
                                // The descriptor header is read from the start of the output, and
                                // its offsets count bytes from that start.
                                StorageDescriptor descriptor = (StorageDescriptor)ReadStructure(outputBuffer, ToSystemType(ResolveTypeHandle(33554503)));
                                long baseAddress = outputBuffer.ToInt64();
                                string serial = string.Empty;
                                // An offset of zero leaves serial empty. Otherwise the ANSI string
                                // at base plus offset is read; for example, an offset of 64 reads
                                // from the 65th byte of the output.
                                if (descriptor.SerialNumberOffset != 0u)
                                {
                                    serial = (string)ReadAnsiString((System.IntPtr)(baseAddress + descriptor.SerialNumberOffset));
                                }
                                // On success all three resources are released here, because the
                                // early return skips the shared cleanup below.
                                if (serial != null && GetStringLength(serial) > 0)
                                {
                                    System.Runtime.InteropServices.Marshal.FreeHGlobal(outputBuffer);
                                    FreeNativeMemory(queryBuffer);
                                    CloseHandle(handle);
                                    return serial;
                                }
                            }
                            // Reached when the control call fails or the serial is empty. The
                            // buffers are freed here and the handle is closed before the next
                            // index is tried.
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(outputBuffer);
                            FreeNativeMemory(queryBuffer);
                        }
                        CloseHandle(handle);
                    }
                }
                catch
                {
                }
                // Fallback for when no index yields a serial or an exception stops the probe.
                return (string)LookupLabel(2442);
            }
            /// <summary>
            /// Instance construction runs RunStartupCheck before InitializeBase(this). The static
            /// constructor runs RunRuntimeCheck once for the type.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public DiskSerialReader()
            {
                RunStartupCheck();
                InitializeBase(this);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            static DiskSerialReader()
            {
                RunRuntimeCheck();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(object first, object second)
            {
                return string.Concat((string)first, (string)second);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetOperatingSystem()
            {
                return System.Environment.OSVersion;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object LookupLabel(int id)
            {
                return EncodingHelpers.CharacterMap.GetString(id);
            }
            /// <summary>
            /// Casts the pointer-sized handle to int. On 64-bit the upper bits are dropped, and -1
            /// still maps to -1.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int ToHandleValue(nint handle)
            {
                return (int)handle;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static System.Type ToSystemType(System.RuntimeTypeHandle handle)
            {
                return System.Type.GetTypeFromHandle(handle);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static nint AllocateBuffer(int size)
            {
                return System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void WriteStructure(object structure, nint pointer, bool deleteOld)
            {
                System.Runtime.InteropServices.Marshal.StructureToPtr(structure, pointer, deleteOld);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static System.RuntimeTypeHandle ResolveTypeHandle(int token)
            {
                return App.Licensing.Resolution.HandleResolver.ResolveTypeHandle(token);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ReadStructure(nint pointer, System.Type type)
            {
                return System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, type);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ReadAnsiString(nint pointer)
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pointer);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int GetStringLength(object text)
            {
                return ((string)text).Length;
            }
        }
        private sealed partial class DynamicOps
        {
            /// <summary>
            /// DynamicOps holds object-typed wrappers that cast to BigNumber and forward to its
            /// operators and to Compare, Combine and Extract. Each wrapper throws
            /// InvalidCastException if given anything other than a BigNumber. Construction runs
            /// InitializeStage before InitializeBase(this).
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public DynamicOps()
            {
                InitializeStage();
                InitializeBase(this);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            static DynamicOps()
            {
                InitializeStaticStage();
            }
            /// <summary>
            /// Takes its argument as object and casts it to BigNumber before calling Process.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void RunWorkItem(object number)
            {
                ((BigNumber)number).Process();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }
            /// <summary>
            /// Converts through BigNumber's conversion from uint and returns the result as object.
            /// BoxInt below does the same from int.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object BoxUnsigned(uint value)
            {
                return (BigNumber)value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static ComparisonResult CompareValues(object left, object right)
            {
                return Compare((BigNumber)left, (BigNumber)right);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object CombineWithUint(object number, uint word)
            {
                return Combine((BigNumber)number, word);
            }
            /// <summary>
            /// The shift amount goes straight to BigNumber's shift operator, with no range check
            /// here. ShiftRight below does the same.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ShiftLeft(object number, int shift)
            {
                return (BigNumber)number << shift;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ShiftRight(object number, int shift)
            {
                return (BigNumber)number >> shift;
            }
            /// <summary>
            /// Compares against a uint through BigNumber's mixed-type == operator. IsNotEqualTo
            /// below uses the matching != operator.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsEqualTo(object number, uint value)
            {
                return (BigNumber)number == value;
            }
            /// <summary>
            /// BigNumber's % operator with a uint divisor returns a uint directly, so no conversion
            /// back is needed.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static uint Remainder(object number, uint divisor)
            {
                return (BigNumber)number % divisor;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static uint ExtractUnsigned(object number, uint index)
            {
                return Extract((BigNumber)number, index);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object BoxInt(int value)
            {
                return (BigNumber)value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object Multiply(object left, object right)
            {
                return (BigNumber)left * (BigNumber)right;
            }
            /// <summary>
            /// Despite taking three arguments, this makes one call: the first argument is cast to
            /// ValueCombiner, and its Combine receives the other two as BigNumber.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object CallTernary(object combiner, object left, object right)
            {
                return ((ValueCombiner)combiner).Combine((BigNumber)left, (BigNumber)right);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsNotEqualTo(object number, uint value)
            {
                return (BigNumber)number != value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object LookupString(int id)
            {
                return EncodingHelpers.CharacterMap.GetString(id);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void InitializeStage()
            {
                Bootstrap.Bootstrapper.EmptyHook();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void InitializeStaticStage()
            {
                Bootstrap3.DiagnosticsHelper.WriteTrace();
            }
        }
    }
}
