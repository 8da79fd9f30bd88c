using System.Runtime.CompilerServices;

// The Mono tests reach the import helper (internal) directly.
[assembly: InternalsVisibleTo("Talrario.Tests")]
