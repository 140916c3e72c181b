// Stands in for the Prime31 plug-in suite's namespace; the game imports it and calls none of it.
namespace Prime31
{
}
