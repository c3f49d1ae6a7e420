// Namespace imported by the power grid and power line modules; nothing in it is used yet.
namespace MyNamespaceForHighDemandRefrences
{
}
