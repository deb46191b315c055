/*
 * Bandit crime that, once accomplished, lowers the score by 10, clears the bandit-active flag,
 * plays the crime sound and the points hand animation, and destroys itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

class ElBandidoSteal : ElBandidoBase
{
    private int count = 0;

    public override Crimes Crime { get => Crimes.Steal; }

    protected override void OnAccomplishCrime()
    {
        // prevents double calls
        if (count > 0) { return; }

        GameLoop.DecreaseScore(10);
        GameLoop.ElBandidoActive = false;
        GameLoop.PlayCrimeSound();
        Hand.Play("BandidHandPoints");
        Destroy(gameObject);
        count++;
    }
}
