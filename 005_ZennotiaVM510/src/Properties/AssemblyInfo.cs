using System.Runtime.InteropServices;

// Program.Main names its single-instance mutex after this Guid.
[assembly: Guid("3d7e9c21-5a10-4b8f-b510-510a0e1e0510")]
