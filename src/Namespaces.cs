// Namespaces the scripts import but take nothing from (GameDataManager: AssemblyCSharp, VB:
// SELDAVIK.Managers, InitCoin: QH_Platfrom_SDK, ADController: UnityUtilities.iOS). Declared empty so
// the using directives resolve.
namespace AssemblyCSharp
{
}

namespace SELDAVIK.Managers
{
}

namespace QH_Platfrom_SDK
{
}

namespace UnityUtilities.iOS
{
}
