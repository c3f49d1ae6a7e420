// Namespace imported by SubSearchInventory; nothing in it is used yet.
namespace DataKeys
{
}
