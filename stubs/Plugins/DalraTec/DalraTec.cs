// Stands in for the studio's shared library namespace; the game imports it and calls none of it.
namespace DalraTec
{
}
