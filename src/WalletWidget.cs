/*
 * Animates the two currency labels so they count from their last shown values to new wallet
 * totals, and pulses a transform on each change. The injected wallet calls WalletChanged, which
 * restarts one coroutine per label. Each coroutine picks a duration from the size of the change
 * and writes its running value back into currentRp or currentGc, so an interrupted count resumes
 * from what was on screen. Tutorial signals that arrive through Listen decide whether the initial
 * wait is skipped.
 */
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Mothership;
using UnityEngine;
using Svelto.IoC;
using Svelto.SignalChain;

public sealed class WalletWidget : MonoBehaviour, IChainListener
{
   public UILabel rpTotalLabel;
   public UILabel gcTotalLabel;
   
   public Transform scaleUpTransform;
   public bool animateUp = true;
   public float scaleUpSizeTime = 0.1f;
   public float scaleUpAmount = 2f;
   
   public float animate10Time  = 0.5f;
   public float animate100Time = 1f;
   public float animate1000Time = 2f;
   public float initialWait;

   uint currentRp;
   uint currentGc;
   bool repeated;
   bool firstRun;

   Sequence sequence;

   IWallet m_wallet;
   
   [Inject]
   public IWallet wallet { private get { return m_wallet; } set { m_wallet = value; } }

   // Use this for initialization
   void Start ()
   {
      wallet.AddWalletChangedListener(WalletChanged);
      currentRp = 0;
      currentGc = 0;
   }

   void OnEnable()
   {
      if (wallet != null)
      {
         wallet.AddWalletChangedListener(WalletChanged);

      }
   }

   void OnDisable()
   {
      wallet.RemoveWalletChangedListener(WalletChanged);
      StopAllCoroutines();
   }

   void OnDestroy()
   {
      if (sequence != null)
      {
          sequence.Kill();
      }
   }

   void WalletChanged(uint inRp, uint inGc)
   {
      // Stopping first means a new total restarts the count from the partly counted value, so two
      // coroutines never write to one label at once.
      StopAllCoroutines();
      if (rpTotalLabel != null)
      {
         if (rpTotalLabel != null)
            StartCoroutine(Animation(true, inRp));
         
         // The GC label only animates when the RP label is also assigned, because this check sits
         // inside the outer one.
         if (gcTotalLabel != null)
            StartCoroutine(Animation(false, inGc));
      }
   }

   public void Listen(object param)
   {
      if (param is string)
      {
         string value = param as string;
         if (value == "tutorial.prechallenge")
         {
            repeated = true;
         }
         else if (value == "tutorial.postchallenge")
         {
            repeated = false;
         }

      }
   }
   
   IEnumerator Animation(bool rp, uint inTotal)
   {
      // repeated is true between the pre-challenge and post-challenge tutorial signals, and it
      // skips the wait.
      if (!repeated)
      {
         if (initialWait > 0f)
         {
            // Give the game time to initialise the shop.
            yield return new WaitForSeconds(initialWait);
         }
      }

      uint currentValue = 0;
      UILabel label = null;
      if (rp)
      {
         currentValue = currentRp;
         label = rpTotalLabel;
      }
      else
      {
         currentValue = currentGc;
         label = gcTotalLabel;
      }

      uint from = currentValue;
      // Unsigned subtraction wraps for a falling total: going from 100 to 90 gives dif -10, which
      // is later added back as a wrapped uint and lands on 90.
      int dif = (int)(inTotal - from);
      
      float time = 0.01f;
      // firstRun is shared by both counters, so only the first coroutine to reach this point shows
      // its total at once.
      if(!firstRun)
      {
         firstRun = true;
         time = 0f;
      }
      else if(dif > 1)
      {
         // For example, dif 50 picks animate100Time, while a drop or a change of one keeps the
         // 0.01 second default.
         if (dif <= 10)
         {
            time = animate10Time;
         }
         else if(dif <= 100)
         {
            time = animate100Time;
         }
         else
         {
            time = animate1000Time;
         }
      }

      ScaleUp(time);

      if (time <= 0f)
      {
         label.text = inTotal.ToString();
         if (rp)
         {
            currentRp = inTotal;
         }
         else
         {
            currentGc = inTotal;
         }
         yield break;
      }

      float t = 0f;
      while(t < time)
      {
         t += Time.deltaTime;

         float smoothT = Mathf.Clamp01(t / time);

         // Ceil makes the value reach inTotal exactly when smoothT reaches 1.
         currentValue = from + (uint)Mathf.CeilToInt(smoothT * dif);
         label.text = currentValue.ToString();

         if (rp)
         {
            currentRp = currentValue;
         }
         else
         {
            currentGc = currentValue;
         }

         yield return null;
      }
   }

   void ScaleUp(float time)
   {
      if (scaleUpTransform != null)
      {
         if (sequence != null)
         {
            // Kills the running pulse so that two sequences never drive the scale at once.
            sequence.Kill();
         }

         sequence = new Sequence(new SequenceParms());

         sequence.Append(HOTween.To(scaleUpTransform, scaleUpSizeTime  , new TweenParms().Prop("localScale", Vector3.one * scaleUpAmount).Ease(EaseType.EaseInCubic)));
         // The shrink back lasts four times as long as the growth, for example 0.1 s up and 0.4 s
         // down with the defaults.
         sequence.Append(HOTween.To(scaleUpTransform, scaleUpSizeTime*4, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutSine)));
         sequence.Play();
      }
   }
}
