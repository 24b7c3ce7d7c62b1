// The namespace of the maker's math helpers that VaultAnimController imports; nothing of it is
// used here.
namespace qualenia.math
{
}
