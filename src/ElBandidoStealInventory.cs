/*
 * Bandit crime that, once accomplished, empties the game loop's inventory, clears the
 * bandit-active flag, plays the crime sound and the inventory hand animation, and destroys itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

class ElBandidoStealInventory : ElBandidoBase
{
    private int count = 0;

    public override Crimes Crime { get => Crimes.StealInventory; }

    protected override void OnAccomplishCrime()
    {
        // prevents double calls
        if (count > 0) { return; }

        GameLoop.Inventory.ClearList();
        GameLoop.ElBandidoActive = false;
        GameLoop.PlayCrimeSound();
        Hand.Play("BandidHandInventory");
        Destroy(gameObject);
        count++;
    }
}
