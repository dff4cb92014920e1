/*
 * Shows a character's sprite texture on a mesh, choosing the normal or locked sprite array by
 * GameData.IsInstrumentUnlocked. Initialize must supply both arrays, indexed by character, before
 * SetIcon is called.
 */
using UnityEngine;
using Assets.Scripts;

public class PlanetChoiceCharacterIconScript : MonoBehaviour {

    [SerializeField]
    private MeshRenderer _iconMeshRenderer;

    private Sprite[] _charactersSprites;
    private Sprite[] _lockedCharactersSprites;

    public void Initialize(Sprite[] charactersSprites, Sprite[] lockedCharactersSprites) {
        _charactersSprites = charactersSprites;
        _lockedCharactersSprites = lockedCharactersSprites;
    }

    public void SetIcon(int characterIndex) {
        Sprite choosenSprite = GameData.IsInstrumentUnlocked(characterIndex) ? _charactersSprites[characterIndex] : _lockedCharactersSprites[characterIndex];
        _iconMeshRenderer.material.mainTexture = choosenSprite.texture;
    }

}
