// Stand-in for the program's type-token resolver: gives the type handle for the three tokens
// that the machine identity readers pass.
using System;
using SystemInventory;

namespace App.Licensing.Resolution
{
    internal static class HandleResolver
    {
        public static RuntimeTypeHandle ResolveTypeHandle(int token)
        {
            switch (token)
            {
                case 33554499: return typeof(CodeGenerator.AdapterInfo).TypeHandle;
                case 33554503: return typeof(CodeGenerator.DiskSerialReader.StorageDescriptor).TypeHandle;
                case 33554504: return typeof(CodeGenerator.DiskSerialReader.DeviceQuery).TypeHandle;
                default: throw new ArgumentOutOfRangeException(nameof(token));
            }
        }
    }
}
