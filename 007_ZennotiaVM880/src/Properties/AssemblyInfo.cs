using System.Runtime.InteropServices;

// Program.Main names its single-instance mutex after this Guid.
[assembly: Guid("5b0c3a8e-7f41-4d2a-9a63-880c0a1e0880")]
