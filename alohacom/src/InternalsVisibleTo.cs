// The bridge's helpers are internal; the tests and the example reach them directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Evvonex.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("alohacom.Example")]
