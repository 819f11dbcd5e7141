// Stand-in for the GPS driver's STGpsCom library: the program only imports its namespace.
namespace STGpsCom
{
}
