using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    [SerializeField]    private int               _maxInventorySpace;
    private             List<Artefact>            _artefacts = new List<Artefact>();
    [SerializeField]    private List<Image>       _inventoryImages;
    [Header("Audio")]
    [SerializeField]    private UnityEngine.Events.UnityEvent _addToInventory;
    [SerializeField]    private UnityEngine.Events.UnityEvent _discardFromInventory;
    /// <summary>
    /// Counts filled slots rather than list length, because empty slots are stored as null.
    /// </summary>
    public bool IsFull { get => _artefacts.Where(a => a != null).Count() == _maxInventorySpace; }

    /// <summary>
    /// OnEnable runs before Start, so on first enable the list is still empty and nothing is drawn.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 0; i < _artefacts.Count; i++)
        {
            DisplayArtefacts(i);
        }
    }

    /// <summary>
    /// The list length is fixed at _maxInventorySpace, so _inventoryImages needs at least that many
    /// images.
    /// </summary>
    private void Start()
    {
        // create slots for the artefacts and initilize them
        for (int i = 0; i < _maxInventorySpace; i++)
        {
            _artefacts.Add(null);
        }
    }

    /// <summary>
    /// Fills the lowest-numbered empty slot.
    /// </summary>
    public bool AddArtefact(Artefact artefact)
    {
        // Add an artefact to the correct spot and display it or return false if there is no space
        for (int i = 0; i < _artefacts.Count; i++)
        {
            if (_artefacts[i] == null)
            {
                _artefacts[i] = artefact;
                DisplayArtefacts(i);
                _addToInventory.Invoke();
                return true;
            }
        }

        return false;
    }

    public Artefact TakeArtefact(int index)
    {
        // return null if trying to take an empty spot
        if (index > _artefacts.Count - 1) { return null; }

        // Take the selected artefact and update display
        Artefact artefact = _artefacts[index];
        _artefacts[index] = null;
        DisplayArtefacts(index);
        return artefact;
    }

    private void DisplayArtefacts(int index)
    {
        // check if the current spot has an artefact or not and display accordingly
        if (_artefacts[index] != null)
        {
            _inventoryImages[index].GetComponent<Animator>().Play("ArtefactAppear");
            _inventoryImages[index].sprite = _artefacts[index].Image;
            _inventoryImages[index].color = Color.white;
        }
        else
        {
            _inventoryImages[index].GetComponent<Animator>().Play("InventoryStart");
            _inventoryImages[index].sprite = null;
            _inventoryImages[index].color = Color.clear;
        }
        // The panel is tinted grey (0.7) while every slot is filled.
        GetComponent<Image>().color = _artefacts.Where(a => a != null).Count() == _maxInventorySpace ? new Color(0.7f, 0.7f, 0.7f, 1) : Color.white;
    }

    public void PlayDeleteAnimation(int index)
    {
        // play animation and then discard artefact when the animation ends
        Animator animator = _inventoryImages[index].GetComponent<Animator>();
        // First throws if the controller has no clip named "InventoryDisappear".
        AnimationClip clip = animator.runtimeAnimatorController.animationClips.Where(c => c.name == "InventoryDisappear").First();
        animator.SetTrigger("Delete");
        // Removal waits for the clip's length, so the artefact stays in its slot until the
        // animation ends.
        StartCoroutine(DiscardAfter(index, clip.length));
    }

    private System.Collections.IEnumerator DiscardAfter(int index, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        TakeArtefact(index);
        _discardFromInventory.Invoke();
    }

    public bool ItemExists(int index) => _artefacts[index] != null;

    public void ClearList()
    {
        for (int i = 0; i < _maxInventorySpace; i++)
        {
            _artefacts[i] = null;
            DisplayArtefacts(i);
        }
    }
}
