/*
 * Bandit crime that, once accomplished, takes 30 off the game loop's timer, clears the
 * bandit-active flag, plays the crime sound and hand animation, and destroys itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

class ElBandidoDynamite : ElBandidoBase
{
    private int count = 0;

    public override Crimes Crime { get => Crimes.Dynamite; }

    protected override void OnAccomplishCrime()
    {
        // prevents double calls when spamming the dinamite button
        if (count > 0) { return; }

        GameLoop.DecreaseTimer(30);
        GameLoop.ElBandidoActive = false;
        GameLoop.PlayCrimeSound();
        Hand.Play("BandidHandTime");
        Destroy(gameObject);
        // Destroy only takes effect at the end of the frame, so this counter keeps later calls in
        // the same frame out.
        count++;
    }
}
