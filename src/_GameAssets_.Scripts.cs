// Namespace imported by ClickController; nothing in it is used yet.
namespace _GameAssets_.Scripts
{
}
