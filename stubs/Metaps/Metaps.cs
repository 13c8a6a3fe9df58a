// Stand-in for the namespaces of the Metaps SDK: src names Metaps and Metaps.User only in using lines.
namespace Metaps.User
{
}
