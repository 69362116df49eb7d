using System.Runtime.InteropServices;

// Program.Main names its single-instance mutex after this Guid.
[assembly: Guid("8a2f6b44-0c85-4e17-a585-585b0e1e0585")]
