/*
 * Wallet contract: add to or set the balance or RP, refresh with an optional completion callback,
 * read the current balance, and subscribe to change notifications that carry two uint values.
 */
using System;

namespace Mothership
{
    public interface IWallet
    {
        void AddWalletChangedListener(Action<uint, uint> listener);

        void RemoveWalletChangedListener(Action<uint, uint> listener);

        void AddBalance(Balance balance);

        void SetBalance(Balance balance);

        void SetRPBalance(uint RP);

        void RefreshBalance(Action onCompleteCallback);

        void RefreshBalance();

        Balance GetCurrentBalance();
    }
}
