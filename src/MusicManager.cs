/*
 * Layers looping music whose volumes follow the game state. Tile tracks grow louder with the
 * number of arena tiles of their type. Season tracks play when their type matches the current
 * season. Among the general tracks, only the one at randomTrack plays, and only while not in play.
 * Start starts every track silent and looping, and ReevaluateTracks sets each track's count.
 * Update only eases each volume toward count × volumePerTile × volume, so counts change only when
 * ReevaluateTracks is called again. Instance is the first manager enabled.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [System.Serializable]
    public class MusicTrack
    {
        public string type;

        [SoundPrototype]
        public string soundRegister;
        /// <summary>
        /// Contribution per counted tile: 3 matching tiles at 0.2 with master volume 1 give a
        /// target of 0.6.
        /// </summary>
        public float volumePerTile;

        [System.NonSerialized]
        public int count;

        [System.NonSerialized]
        public SoundFactoryInstance source;
        
        /// <summary>
        /// Seconds for a full 0-to-1 change, since each frame moves at most
        /// deltaTime/transitionTime. With 1, a fade from 0 to 0.6 takes 0.6 seconds.
        /// </summary>
        public float transitionTime = 1f;

        public MusicTrack()
        {
            type = string.Empty;
            soundRegister = string.Empty;
            volumePerTile = 1f;
        }
    }

    private static MusicManager _instance;
    public MusicManager.MusicTrack[] musicTileTracks;
    public MusicManager.MusicTrack[] musicSeasonTracks;
    public MusicManager.MusicTrack[] musicTracks;

    public int randomTrack = 0;
    public float volume = 1f;

    public static MusicManager Instance
    {
        get { return _instance; }
    }

    private void OnDisable()
    {
        // Clears the shared instance only when it is this one, so disabling a second manager does
        // not remove the first.
        if(_instance == this)
        {
            _instance = null;
        }
    }

    private void OnEnable()
    {
        // The master volume is reread from PlayerPrefs on each enable, defaulting to 1.
        volume = PlayerPrefs.GetFloat("MusicVolume", 1f);
        if(_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Editor reset: builds one tile track for each entry in HexTile.tileTypes.
    /// </summary>
    private void Reset()
    {
        musicTileTracks = new MusicTrack[HexTile.tileTypes.Length];
        for(int i = 0; i < HexTile.tileTypes.Length; i++)
        {
            musicTileTracks[i] = new MusicTrack();
            musicTileTracks[i].type = HexTile.tileTypes[i];
            musicTileTracks[i].volumePerTile = 1f;
        }
    }

    private void Start()
    {
        foreach(MusicTrack track in musicTileTracks)
        {
            // Every track starts looping at volume 0, so later fades only change volume and never
            // restart playback.
            track.source = SoundFactory.Prefetch(track.soundRegister).SetTransform(this.transform).SetVolume(0f).PlayLoop().instance;
        }

        foreach(MusicTrack track in musicSeasonTracks)
        {
            track.source = SoundFactory.Prefetch(track.soundRegister).SetTransform(this.transform).SetVolume(0f).PlayLoop().instance;
        }
        
        foreach(MusicTrack track in musicTracks)
        {
            track.source = SoundFactory.Prefetch(track.soundRegister).SetTransform(this.transform).SetVolume(0f).PlayLoop().instance;
        }

        randomTrack = 0;
        this.ReevaluateTracks();
    }

    private void Update()
    {
        foreach(MusicTrack track in musicTileTracks)
        {
            if(track.source != null)
            {
                track.source.Volume = Mathf.MoveTowards(track.source.Volume, track.count * track.volumePerTile * volume, Time.deltaTime / track.transitionTime);
            }
        }

        foreach(MusicTrack track in musicSeasonTracks)
        {
            if(track.source != null)
            {
                track.source.Volume = Mathf.MoveTowards(track.source.Volume, track.count * track.volumePerTile * volume, Time.deltaTime / track.transitionTime);
            }
        }
        
        for(int randomTrackIndex = 0; randomTrackIndex < musicTracks.Length; randomTrackIndex++)
        {
            var track = musicTracks[randomTrackIndex];
            if(track != null)
            {
                if(track.source != null)
                {
                   // The target is multiplied by 0 while GameController.InPlay is set, so the
                   // chosen general track fades out during play and back in afterwards.
                   track.source.Volume = Mathf.MoveTowards(
                        track.source.Volume, 
                        (track.count * track.volumePerTile * volume) * ((!GameController.InPlay ? 1f : 0f)), 
                        Time.deltaTime / track.transitionTime);
                }
            }
         }
    }

    public void ReevaluateTracks()
    {
        foreach(MusicTrack track in musicTileTracks)
        {
            // Counts are zeroed first so repeated calls do not accumulate.
            track.count = 0;
        }

        if(Arena.Instance != null)
        {
            if(Arena.Instance.Tiles != null)
            {
                foreach(HexTile tile in Arena.Instance.Tiles)
                {
                    // Each tile is checked against every tile track, so two tracks with the same
                    // type both count it.
                    foreach(MusicTrack track in musicTileTracks)
                    {
                        if(tile.tileType == track.type)
                        {
                            track.count++;
                        }
                    }
                }
            }
        }

        foreach(MusicTrack track in musicSeasonTracks)
        {
            // Matches by the season enum's name.
            track.count = track.type == Arena.CurrentSeason.ToString() ? 1 : 0;
        }
        
        for (int randomTrackIndex = 0; randomTrackIndex < musicTracks.Length; randomTrackIndex++) 
        {
            var track = musicTracks[randomTrackIndex];

            // Only the track at randomTrack gets 1; an index outside the array leaves every
            // general track silent.
            track.count = randomTrackIndex == randomTrack ? 1 : 0;
        }
    }
}
