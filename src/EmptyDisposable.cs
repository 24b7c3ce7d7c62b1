/*
 * An IDisposable whose Dispose does nothing, for callers that need one without cleanup.
 */
using System;

public class EmptyDisposable : IDisposable
{
    public void Dispose()
    {
    }
}
