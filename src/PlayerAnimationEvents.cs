/*
 * Methods with no arguments that forward completion to the assigned Player and play assigned FMOD
 * emitters. The instrument sounds index instrumentFX by the Instruments enum, so the array must be
 * ordered Flute, Harp, Sax to match values 0, 1 and 2.
 */
using UnityEngine;

public class PlayerAnimationEvents : MonoBehaviour
{
    [SerializeField]
    private Player player;

    [SerializeField]
    private FMODUnity.StudioEventEmitter[] instrumentFX;
    [SerializeField]
    private FMODUnity.StudioEventEmitter fanfareFX;
    [SerializeField]
    private FMODUnity.StudioEventEmitter secretFX;
    [SerializeField]
    private FMODUnity.StudioEventEmitter petDogFX;


    public void AnimationFinished()
    {
        player.AnimationFinished();
    }

    public void SoundInstrumentHarp()
    {
        instrumentFX[(int)Player.Instruments.Harp].Play();
    }

    public void SoundInstrumentFlute()
    {
        instrumentFX[(int)Player.Instruments.Flute].Play();
    }

    public void SoundInstrumentSax()
    {
        instrumentFX[(int)Player.Instruments.Sax].Play();
    }

    public void SoundFanfare()
    {
        fanfareFX.Play();
    }

    public void SoundSecret()
    {
        secretFX.Play();
    }

    public void SoundPetDog()
    {
        petDogFX.Play();
    }
}
