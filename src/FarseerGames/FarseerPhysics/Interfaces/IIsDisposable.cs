/*
 * Extends IDisposable with a settable flag that records disposal.
 */
using System;
using FarseerGames.FarseerPhysics.Dynamics;

namespace FarseerGames.FarseerPhysics.Interfaces
{
    public interface IIsDisposable : IDisposable
    {
        bool IsDisposed { get; set; }
    }
}
