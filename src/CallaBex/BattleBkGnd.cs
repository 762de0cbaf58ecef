/*
 * Fills and animates the five panels of the battle background. Awake publishes the instance in a
 * static field so other components can reach it. Start loads three textures for the selected level
 * into the five panels and freezes the move-down clip at a point set by the wave index. MoveDown
 * resumes scrolling and PauseBkGndMoving freezes it again. MaskBkGnd either grays every panel at
 * once or starts a coroutine that fades them back to white.
 */
using UnityEngine;
using System.Collections;

namespace CallaBex
{
    public class BattleBkGnd : MonoBehaviour
    {
        public static BattleBkGnd instance;

        public static string bkGndName = "hhhhmmmm";      // 使用此关卡背景
        public UITexture[] fiveTextures;           // 5块背景手动关联...

        private const string bkGndPath = "bkgnd/";

        private Animation _anim;
        private const string bkGndMoveDown = "bkgndMoveDown";

        // 背景变暗，或逐渐恢复原色
        private string str_RecoverColor = "RecoverColor";
        void MaskBkGnd(bool active)
        {
            if (active)
            {
                for (int i = 0; i < fiveTextures.Length; i++)
                    fiveTextures[i].color = Color.gray;
            }
            else
            {
                // The fade is started by name, so stopping it by the same name restarts it cleanly
                // instead of running two fades together.
                StopCoroutine(str_RecoverColor);
                StartCoroutine(str_RecoverColor);
            }
        }

        IEnumerator RecoverColor()
        {
            // Brightness rises 0.08 per step before it is applied: 0.58, 0.66 … 0.98, then 1.06,
            // after which the loop ends and the panels are set to white. That is seven steps, each
            // at least 0.01 s apart.
            float count = 0.5f;
            WaitForSeconds wfs = new WaitForSeconds(0.01f);
            while (count <= 1f)
            {
                count += 0.08f;
                Color c;
                c.r = count;
                c.g = count;
                c.b = count;
                c.a = 1;

                for (int i = 0; i < fiveTextures.Length; i++)
                {
                    fiveTextures[i].color = c;
                }
                yield return wfs;
            }

            for (int i = 0; i < fiveTextures.Length; i++)
            {
                fiveTextures[i].color = Color.white;
            }
        }
        void Awake()
        {
            // If several instances exist, the last one to wake is the one held in this field.
            instance = this;
        }

        void Start()
        {
            _anim = GetComponent<Animation>();
            lsHero.battleBkGndTrans = GetComponent<Transform>();

            // 加载关卡背景
            LoadLevelBkgnd();

            // 第n波停留
            _anim[bkGndMoveDown].speed = 0f;
            _anim.Play(bkGndMoveDown);
            _anim[bkGndMoveDown].normalizedTime = 0.35f * BattleOverChecker.nextWaveIndex;
            _anim.Sample();     // 立即执行动画直到指定normalizedTime处
        }

        /// <summary>
        /// 加载关卡背景
        /// </summary>
        public void LoadLevelBkgnd()
        {
            bkGndName = LevelPage.selectedLevel.img;      // 当前关卡背景图片名

            // The int is appended to the name, so panels use the image name followed by 1, 2 or 3
            // under "bkgnd/".
            Texture2D t1 = Resources.Load(bkGndPath + bkGndName + 1) as Texture2D;
            Texture2D t2 = Resources.Load(bkGndPath + bkGndName + 2) as Texture2D;
            Texture2D t3 = Resources.Load(bkGndPath + bkGndName + 3) as Texture2D;

            // Five panels share three images in the order 1, 2, 1, 2, 3.
            fiveTextures[0].mainTexture = t1;
            fiveTextures[1].mainTexture = t2;
            fiveTextures[2].mainTexture = t1;
            fiveTextures[3].mainTexture = t2;
            fiveTextures[4].mainTexture = t3;
        }

        /// <summary>
        /// 战斗场景背景下移
        /// </summary>
        public void MoveDown()
        {
            _anim[bkGndMoveDown].normalizedSpeed = 0.175f;      // 30/220;
            // Start left the clip playing at speed 0, so this usually only changes the speed. If
            // the clip has stopped, Play() with no name restarts the component's default clip.
            if (!_anim.IsPlaying(bkGndMoveDown))
            {
                _anim.Play();
            }
        }

        private void PauseBkGndMoving()
        {
            // A speed of zero freezes the clip where it is without stopping it, so MoveDown can
            // continue from that point.
            _anim[bkGndMoveDown].normalizedSpeed = 0f;
        }
    }
}
