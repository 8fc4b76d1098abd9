// Stand-in for namespaces that the game names in `using` lines but takes nothing from: JsonFx's
// JsonFx.Json and JsonFx.Serialization, Smart Localization's SmartLocalization, OfflineData and
// Easy Save 2's ES2Internal. A namespace needs a type to be seen from another assembly, so each
// holds one internal marker.
namespace JsonFx.Json
{
	internal static class JsonFxJsonNamespace { }
}

namespace JsonFx.Serialization
{
	internal static class JsonFxSerializationNamespace { }
}

namespace SmartLocalization
{
	internal static class SmartLocalizationNamespace { }
}

namespace OfflineData
{
	internal static class OfflineDataNamespace { }
}

namespace ES2Internal
{
	internal static class ES2InternalNamespace { }
}
