/*
 * Crossfades two music players, found by GameObject name, according to how far a
 * "PlayerIndoorCollision" collider is from this circular trigger's centre. Entering the trigger
 * starts the configured event on the fade-in player. Staying in it sets both players' MusicVolume
 * every physics step. Leaving it stops the fade-in player and puts the other back at full volume.
 * Awake must find both players before any trigger fires.
 */
using UnityEngine;

namespace Audio
{
    public class MusicRadius : MonoBehaviour
    {
        [Tooltip("This music player fades OUT as you approach center")]
        [SerializeField] private string musicPlayerToFadeOut = "MainMusicPlayer";
        [Tooltip("This music player fades IN as you approach center")]
        [SerializeField] private string musicPlayerToFadeIn = "IndoorMusicPlayer";
        [SerializeField] private CircleCollider2D self;
        [SerializeField] private string fmodEvent;
        [Tooltip("Creates a bigger inner circle for full-volume")]
        [SerializeField] private float innerRadius;

        private MusicPlayer fadeOutPlayer;
        private MusicPlayer fadeInPlayer;
        
        private void Awake()
        {
            fadeOutPlayer = GameObject.Find(musicPlayerToFadeOut).GetComponent<MusicPlayer>();
            fadeInPlayer = GameObject.Find(musicPlayerToFadeIn).GetComponent<MusicPlayer>();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("PlayerIndoorCollision"))
            {
                fadeInPlayer.Play(fmodEvent, false);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.CompareTag("PlayerIndoorCollision"))
            {
                fadeInPlayer.StopMusic();
				fadeOutPlayer.SetParameter("MusicVolume", 1.0f);
            }
        }

        private void OnTriggerStay2D(Collider2D collision)
        {
            if (collision.CompareTag("PlayerIndoorCollision"))
            {
                // The distance past innerRadius is divided by the collider's world radius minus
                // innerRadius, and the radius is scaled by lossyScale.y only. With radius 5, scale
                // 2, innerRadius 2 and distance 6, the result is (6-2)/(10-2)=0.5. Inside
                // innerRadius the fade-out volume is 0 and the fade-in volume is 1.
                float fadeOutVal = Mathf.Max(Vector2.Distance(collision.transform.position, transform.position), 
                        innerRadius) - innerRadius;
                fadeOutVal /= (self.radius * transform.lossyScale.y - innerRadius);
                float fadeInVal = 1.0f - fadeOutVal;
                fadeOutPlayer.SetParameter("MusicVolume", fadeOutVal);
                fadeInPlayer.SetParameter("MusicVolume", fadeInVal);
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, innerRadius);
        }
    }
}
