// Stand-in for the GameSparks SDK and the AlviRex internet tools: the scripts import these namespaces and use nothing from them (a namespace needs one type to be seen from another assembly).
namespace GameSparks.Core {
	internal static class Unused { }
}

namespace AlviRexInternetTools {
	internal static class Unused { }
}
