// Engine stand-in: plug-in namespaces the scripts import but do not use (Rewired, GooglePlayGames,
// fastJSON, UnityEngine.Assertions), one placeholder type each, and UniRx's IObserver<T>.
using System;

namespace Rewired
{
    internal static class Placeholder { }
}

namespace GooglePlayGames
{
    internal static class Placeholder { }
}

namespace GooglePlayGames.BasicApi
{
    internal static class Placeholder { }
}

namespace fastJSON
{
    internal static class Placeholder { }
}

namespace UnityEngine.Assertions
{
    internal static class Placeholder { }
}

namespace UniRx
{
    public interface IObserver<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }
}
