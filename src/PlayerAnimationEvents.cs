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


    /// <summary>
    /// Targets for animation events; names must match the clip event function names.
    /// </summary>
    public void AnimationFinished()
    {
        player.AnimationFinished();
    }

    public void SoundInstrumentHarp()
    {
        // Indices follow Player.Instruments: Flute 0, Harp 1, Sax 2.
        instrumentFX[1].Play();
    }

    public void SoundInstrumentFlute()
    {
        instrumentFX[0].Play();
    }

    public void SoundInstrumentSax()
    {
        instrumentFX[2].Play();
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
