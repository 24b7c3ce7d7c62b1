// The namespaces of the maker's game-server client that the scripts import; nothing of them is
// used here.
namespace com.belvaro.sts
{
}

namespace com.belvaro.sts.EventBroker
{
}

namespace com.belvaro.sts.GameClient
{
}
