// Namespaces that some scripts import and take nothing from.
namespace LTGUI
{
}

namespace Quavivo
{
}
