// Stand-in assembly marker: the stand-ins for outside products live in the folders beside this file.
internal static class StubsAssembly { }
