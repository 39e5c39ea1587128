// Stand-in for XNA Framework 3.1: assembly attributes. The tests reach the stand-in's internal hooks
// (GamePad.Enqueue, GraphicsDevice.LastScreenLine, ...).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GameStateManagement.Tests")]
