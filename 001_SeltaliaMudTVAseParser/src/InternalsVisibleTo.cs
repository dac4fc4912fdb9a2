using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Seltalia.Tests")]
