//-----------------------------------------------------------------------------
// FPS.cs
//
// REPLACEMENT for the outside XELibrary4 library's frame counter. The game only
// declares fields of this type and never creates one, so it has no members.
//-----------------------------------------------------------------------------
namespace XELibrary4
{
    public sealed class FPS
    {
    }
}
