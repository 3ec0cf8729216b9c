// Stand-in for the end.utils library: src/ imports the namespace (`using end.utils;`) but uses nothing from it.
namespace end.utils
{
}
