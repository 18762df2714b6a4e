/*
 * The player's CPU bonus, as the CPU budget hears it: a value that is set (for instance by a robot
 * bought in the shop) or fetched again from the server (ResetValue, after a code was redeemed),
 * and whose listeners are told each new value. The server request is ILoadCpuBonusRequest.
 */
using System;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal interface ILoadCpuBonusRequest : IAnswerOnComplete<uint>, IServiceRequest
{
}

internal sealed class MachineAudio : FrameSource
{
    Action<uint> onValueChanged = delegate { };

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    public void SetValue(uint value)
    {
        onValueChanged(value);
    }

    public void AddValueListener(Action<uint> listener)
    {
        onValueChanged += listener;
    }

    public void ResetValue()
    {
        RequestFactory.Create<ILoadCpuBonusRequest>().SetAnswer(new ServiceAnswer<uint>(SetValue, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }
}
