/*
 * Abstract base whose only member is a protected PhotonLobbyClient field for subclasses, which
 * this class leaves unset.
 */
using Svelto.Factories;
using Svelto.ObserversPlus;
using Svelto.ServiceLayer;
using UnityEngine;

internal abstract class PresenterBase
{
    protected PhotonLobbyClient context;

    protected PresenterBase()
    {
    }
}
