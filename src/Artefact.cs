/*
 * Immutable pairing of a sprite with a culture. Each construction bumps a shared static counter,
 * so the first artefact gets id 1 and each later one the next number.
 */
using UnityEngine;

public class Artefact
{
    private Cultures _culture;
    private Sprite   _image;
    private int      _artefactId;

    private static int _artefactCount;
    public         Cultures Culture     { get => _culture; }
    public         Sprite   Image       { get => _image; }
    public         int      ArtefactId  { get => _artefactId; }

    // constructor
    public Artefact(Sprite image, Cultures culture)
    {
        _image = image;
        _culture = culture;
        _artefactCount++;
        _artefactId = _artefactCount;
    }
}
