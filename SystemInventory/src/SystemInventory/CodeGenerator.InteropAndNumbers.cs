/*
 * Declares the native record layouts read from GetAdaptersInfo and from the storage property
 * query, plus a small number type built on BigInteger. AdapterInfo records form a linked list
 * through Next, each one holding AddressString entries inline, with any further entries reached by
 * their own Next pointers. DeviceQuery is written into a buffer as input, and StorageDescriptor is
 * read back from the output buffer, whose string fields are located by byte offsets. BigNumber
 * wraps an immutable BigInteger, and Combine and Extract treat its value as a sequence of 32-bit
 * words.
 */
using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace SystemInventory
{
    internal sealed partial class CodeGenerator
    {
        /// <summary>
        /// IP_ADAPTER_INFO as GetAdaptersInfo fills it; the records are linked through Next.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct AdapterInfo
        {
            /// <summary>
            /// Points to the next record in the same native buffer, or is zero after the last one,
            /// so it is only usable while that buffer is still allocated.
            /// </summary>
            public IntPtr Next;
            public int ComboIndex;
            /// <summary>
            /// The fixed inline sizes set how many bytes each text field takes, so changing any of
            /// them moves every later field out of line with the native layout.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string Description;
            /// <summary>
            /// Only the first AddressLength bytes of the fixed 8-byte Address array carry data.
            /// </summary>
            public uint AddressLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Address;
            public int Index;
            public uint Type;
            public uint DhcpEnabled;
            public IntPtr CurrentIpAddress;
            public AddressString IpAddressList;
            public AddressString GatewayList;
            public AddressString DhcpServer;
            /// <summary>
            /// A bool with no MarshalAs is marshalled as a 4-byte Win32 BOOL, which keeps the
            /// following fields at their native offsets.
            /// </summary>
            public bool HaveWins;
            public AddressString PrimaryWinsServer;
            public AddressString SecondaryWinsServer;
            public long LeaseObtained;
            public long LeaseExpires;
        }

        /// <summary>
        /// IP_ADDR_STRING, the list entries inside AdapterInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct AddressString
        {
            public IntPtr Next;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string IpAddress;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string IpMask;
            public int Context;
        }

        internal static void InitializeBase(object instance)
        {
        }

        internal partial class DiskSerialReader
        {
            /// <summary>
            /// STORAGE_PROPERTY_ID; the default is the device property.
            /// </summary>
            internal enum StoragePropertyId
            {
                /// <summary>
                /// Because this member is zero, default(StoragePropertyId) selects it.
                /// </summary>
                StorageDeviceProperty = 0
            }

            /// <summary>
            /// STORAGE_QUERY_TYPE; the default is the standard query.
            /// </summary>
            internal enum StorageQueryType
            {
                PropertyStandardQuery = 0
            }

            /// <summary>
            /// STORAGE_PROPERTY_QUERY, the input of IOCTL_STORAGE_QUERY_PROPERTY.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal struct DeviceQuery
            {
                public StoragePropertyId PropertyId;
                public StorageQueryType QueryType;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
                public byte[] AdditionalParameters;
            }

            /// <summary>
            /// STORAGE_DEVICE_DESCRIPTOR; the offsets count from the start of the output buffer.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal struct StorageDescriptor
            {
                public uint Version;
                public uint Size;
                public byte DeviceType;
                public byte DeviceTypeModifier;
                /// <summary>
                /// U1 keeps these flags at one byte each, which the native layout needs for the
                /// offset fields that follow to line up.
                /// </summary>
                [MarshalAs(UnmanagedType.U1)]
                public bool RemovableMedia;
                [MarshalAs(UnmanagedType.U1)]
                public bool CommandQueueing;
                /// <summary>
                /// Each offset counts bytes from the start of the output buffer, and a zero offset
                /// is treated by the reader as no value.
                /// </summary>
                public uint VendorIdOffset;
                public uint ProductIdOffset;
                public uint ProductRevisionOffset;
                public uint SerialNumberOffset;
                public int BusType;
                public uint RawPropertiesLength;
                /// <summary>
                /// Only the first byte of the raw properties is copied into the managed struct.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
                public byte[] RawDeviceProperties;
            }

            internal static void FreeNativeMemory(IntPtr memory)
            {
                // Only pointers from AllocHGlobal may be passed here, and each one must be freed
                // exactly once.
                Marshal.FreeHGlobal(memory);
            }

            internal static void RunStartupCheck()
            {
            }

            internal static void RunRuntimeCheck()
            {
            }
        }

        private sealed partial class DynamicOps
        {
            internal enum ComparisonResult
            {
                /// <summary>
                /// These values equal what Math.Sign returns, so Compare can cast its result
                /// directly.
                /// </summary>
                Less = -1,
                Equal = 0,
                Greater = 1
            }

            internal static ComparisonResult Compare(BigNumber left, BigNumber right)
            {
                // CompareTo may return any negative or positive int, and Math.Sign folds it to -1,
                // 0 or 1.
                return (ComparisonResult)Math.Sign(left.Value.CompareTo(right.Value));
            }

            /// <summary>
            /// Appends a 32-bit word below the number's lowest word.
            /// </summary>
            internal static BigNumber Combine(BigNumber number, uint word)
            {
                // For example, Value 5 and word 7 give (5 << 32) | 7 = 21474836487.
                return new BigNumber((number.Value << 32) | word);
            }

            /// <summary>
            /// Takes the 32-bit word at the given index, counted from the lowest.
            /// </summary>
            internal static uint Extract(BigNumber number, uint index)
            {
                // The mask keeps only the low 32 bits after the shift, so for 21474836487 index 0
                // gives 7 and index 1 gives 5.
                return (uint)((number.Value >> (int)(32 * index)) & uint.MaxValue);
            }

            internal struct BigNumber
            {
                public BigNumber(BigInteger value)
                {
                    Value = value;
                }

                /// <summary>
                /// Value has no setter, so every operator returns a new BigNumber, and
                /// default(BigNumber) holds zero.
                /// </summary>
                public BigInteger Value { get; }

                /// <summary>
                /// BigInteger is kept normalized by itself, so processing leaves the value as it is.
                /// </summary>
                public void Process()
                {
                }

                /// <summary>
                /// These implicit conversions let int and uint values be used wherever a BigNumber
                /// is expected.
                /// </summary>
                public static implicit operator BigNumber(uint value) => new BigNumber(value);
                public static implicit operator BigNumber(int value) => new BigNumber(value);
                public static BigNumber operator <<(BigNumber number, int shift) => new BigNumber(number.Value << shift);
                public static BigNumber operator >>(BigNumber number, int shift) => new BigNumber(number.Value >> shift);
                public static BigNumber operator *(BigNumber left, BigNumber right) => new BigNumber(left.Value * right.Value);
                /// <summary>
                /// A zero divisor makes BigInteger throw DivideByZeroException, and 21474836487 %
                /// 10 gives 7.
                /// </summary>
                public static uint operator %(BigNumber number, uint divisor) => (uint)(number.Value % divisor);
                /// <summary>
                /// Equality is only defined against a uint, so comparing two BigNumbers goes
                /// through Compare.
                /// </summary>
                public static bool operator ==(BigNumber number, uint value) => number.Value == value;
                public static bool operator !=(BigNumber number, uint value) => number.Value != value;
            }

            internal sealed class ValueCombiner
            {
                public BigNumber Combine(BigNumber left, BigNumber right)
                {
                    // Unlike DynamicOps.Combine, which shifts and ORs in a word, this adds the two
                    // values.
                    return new BigNumber(left.Value + right.Value);
                }
            }
        }
    }
}
