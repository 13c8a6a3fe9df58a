// Stand-in for the namespace of Yahoo! JAPAN's YJRestrictionLib: src names it only in using lines.
namespace YJRestrictionLib
{
}
