// Stand-in for the Full Inspector editor asset's namespace. The game imports it and uses no name
// from it.
namespace FullInspector
{
}
