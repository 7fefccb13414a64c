// The bridge's helpers are internal; the tests reach them directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Evvonex.Tests")]
