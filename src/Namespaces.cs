// Namespaces that the scripts import; no class of this project lives in them.
namespace MusicSheet
{
}
