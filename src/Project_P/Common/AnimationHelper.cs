/*
 * Wraps a configurable list of Animation clips and particle systems so other code can drive them
 * by index, and reports whether anything it started is still playing. Each index-based method
 * checks the index and the referenced component first, and on failure it logs an error and returns
 * early. PlayAnimation records what it started: either the Animation itself or, when that
 * Animation's GameObject carries its own helper, that helper as a child. isPlayingAnimation then
 * walks these records recursively and prunes finished entries. The time-setting methods pose a
 * clip at a chosen time by sampling it once, without leaving it running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldanor
{
    public class AnimationHelper : MonoBehaviour
    {
        /// <summary>
        /// Pairs an Animation component with the name of the clip to drive on it; an entry's
        /// position in the animation list is the index every animation method takes.
        /// </summary>
        [Serializable]
        public struct AnimationData
        {
            public Animation animation;
            public string clipName;
        }

        /// <summary>
        /// Wraps a single ParticleSystem so effects can be listed in the inspector and addressed by
        /// index.
        /// </summary>
        [Serializable]
        public struct ParticleData
        {
            public ParticleSystem particle;
        }

        [Serializable]
        public struct SoundEffectData
        {
            public string seLabel;
        }

        // 参照フラグ
        private bool _isReference = false;

        #region アニメーションイベント
        /// <summary>
        /// Subscriber called by ExecuteEventOnClip with the event's integer argument; while it is
        /// null, events are only logged.
        /// </summary>
        public Action<int> onAnimationEvent;

        /// <summary>
        /// Unity animation events can call this by name from a clip on the same GameObject; it logs
        /// the argument and passes it on to onAnimationEvent only if a subscriber is assigned.
        /// </summary>
        public void ExecuteEventOnClip(int arg)
        {
            Debug.Log("[AnimationHelper] ExecuteEventOnClip(" + arg + ")");
            if (null != onAnimationEvent)
            {
                onAnimationEvent(arg);
            }
        }
        #endregion

        #region 設定
        /// <summary>
        /// アニメーションデータ
        /// </summary>
        [SerializeField()]
        private AnimationData[] _animationList = new AnimationData[0];
        /// <summary>
        /// Replacing the array takes effect on the next call, because every method reads entries by
        /// index at call time.
        /// </summary>
        public AnimationData[] animationList
        {
            get { return _animationList; }
            set { _animationList = value; }
        }

        /// <summary>
        /// パーティクルエフェクトデータ
        /// </summary>
        [SerializeField()]
        private ParticleData[] _particleList = new ParticleData[0];
        /// <summary>
        /// Backing array for PlayParticle and StopParticle; it is read by index at call time, just
        /// like the animation list.
        /// </summary>
        public ParticleData[] particleList
        {
            get { return _particleList; }
            set { _particleList = value; }
        }

        #endregion

        #region アニメーション関係
        // Animation.Play()で再生されているアニメーション
        private HashSet<Animation> _playAnimationList = new HashSet<Animation>();

        // 子のAnimationHelper
        private HashSet<AnimationHelper> _children = new HashSet<AnimationHelper>();

        /// <summary>
        /// 再生中のアニメーションがあるか
        /// </summary>
        public bool isPlayingAnimation
        {
            get
            {
                // Marks this helper as under evaluation, so a child reached again during the
                // recursive walk (for example through a cycle of child links) is skipped rather
                // than recursed into without end; the mark is cleared before returning.
                _isReference = true;
                bool result = false;

                // 目の前のAnimationを見る
                if (GetComponent<Animation>() != null && GetComponent<Animation>().isPlaying)
                    result = true;

                // Checks Animations this helper started directly. The loop stops at the first one
                // still playing; the ones checked before it have finished and are dropped, while
                // any after it stay until a later query. Example: {A finished, B playing, C
                // finished} in that iteration order drops only A.
                if (0 < _playAnimationList.Count)
                {
                    // 目の前の[Animation.Play()]を見る
                    List<Animation> removeList = new List<Animation>();
                    foreach (var animation in _playAnimationList)
                    {
                        // Debug output only; guarded because indexing the state by clip name needs
                        // a clip.
                        if (animation.clip != null)
                        {
                            Debug.Log("Animation.isPlayingAnimation [" +
                                animation.name + " : " + animation.clip.name + "] " +
                                animation[animation.clip.name].time);
                        }

                        if (animation.isPlaying)
                        {
                            result = true;
                            break;
                        }

                        // 再生が終了したものは除外対象とする
                        removeList.Add(animation);
                    }

                    // 目の前の[Animation.Play()]の終了リストを除外
                    if (0 < removeList.Count)
                    {
                        // Removal happens after the loop because a HashSet cannot be modified
                        // while it is being enumerated.
                        _playAnimationList.ExceptWith(removeList);
                    }
                }

                // Then asks each child helper recursively, using the same rules: stop at the first
                // one playing, prune the finished ones seen before it.
                if(0 < _children.Count)
                {
                    // 子の[AnimationHelper.isPlayingAnimation]を見る
                    List<AnimationHelper> removeList = new List<AnimationHelper>();
                    foreach (AnimationHelper helper in _children)
                    {
                        // A child already under evaluation higher up the walk is skipped and not
                        // added to the removal list, so it is neither counted as playing nor
                        // pruned.
                        if (helper._isReference)
                        {
                            // 参照済みであるため、Skip
                            continue;
                        }

                        Debug.Log("AnimationHelper.isPlayingAnimation [" + helper.name + "]");
                        if (helper.isPlayingAnimation)
                        {
                            result = true;
                            break;
                        }

                        // 再生が終了した子は除外対象とする
                        removeList.Add(helper);
                    }

                    // 子の終了リストを除外
                    if (0 < removeList.Count)
                    {
                        _children.ExceptWith(removeList);
                    }
                }

                // Reset so the next query, whether from this helper or a parent, evaluates it
                // normally.
                _isReference = false;
                return result;
            }
        }

        /// <summary>
        /// 指定したアニメーションが、再生中であるか
        /// </summary>
        /// <param name="index">アニメーションの番号</param>
        public bool IsPlayingAnimation(int index)
        {
            // Returns false both for an invalid index or missing component and for a clip that is
            // not playing; only the logged error tells the cases apart.
            if(ValidateAnimationIndex(index) == false)
            {
                // エラー
                return false;
            }

            var animation = _animationList[index].animation;
            if(animation == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" PlayAnimation(" + index + ") is invalid.", this.gameObject);
                // エラー
                return false;
            }

            // Asks about the configured clip name only, whereas isPlayingAnimation counts anything
            // playing on the tracked objects.
            return animation.IsPlaying(_animationList[index].clipName);
        }

        /// <summary>
        /// アニメーションの再生を行う。
        /// </summary>
        /// <param name="index">再生させるアニメーションの番号から選択する。</param>
        public void PlayAnimation(int index)
        {
            if(ValidateAnimationIndex(index) == false)
            {
                // エラー
                return;
            }

            var animation = _animationList[index].animation;
            if (animation == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" PlayAnimation(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            // The Animation indexer returns null when no state has this clip name, so this is
            // checked before touching time.
            var animationState = animation[_animationList[index].clipName];
            if (animationState == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" PlayAnimation(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            // Rewinds to the start so Play restarts the clip from its first frame, even if it was
            // playing or stopped partway.
            animationState.time = 0;
            animation.Play(_animationList[index].clipName);

            // Chooses how the play is tracked for isPlayingAnimation. An Animation whose
            // GameObject carries a different helper is tracked through that helper as a child, so
            // that helper's own records count too; otherwise the Animation itself is tracked. The
            // HashSets keep repeated plays from adding duplicates.
            var component = animation.GetComponent<AnimationHelper>();
            if (component != null && component != this)
            {
                _children.Add(component);
            }
            else
            {
                _playAnimationList.Add(animation);
            }
        }

        /// <summary>
        /// アニメーションの停止を行います。
        /// </summary>
        /// <param name="index"></param>
        public void StopAnimation(int index)
        {
            if (ValidateAnimationIndex(index) == false)
            {
                // エラー
                return;
            }

            var animation = _animationList[index].animation;
            if (animation == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" StopAnimation(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            // Stops only the named clip; the record made by PlayAnimation stays until
            // isPlayingAnimation finds it no longer playing and prunes it.
            animation.Stop(_animationList[index].clipName);
        }

        /// <summary>
        /// アニメーションの1フレーム目で初期化を行う。
        /// </summary>
        /// <param name="index">初期化するアニメーションの番号</param>
        public void InitAnimation(int index)
        {
            if (ValidateAnimationIndex(index) == false)
            {
                // エラー
                return;
            }

            var animation = _animationList[index].animation;
            if (animation == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" InitAnimation(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            var animationState = animation[_animationList[index].clipName];
            if (animationState == null)
            {
                Debug.LogError("[Animation] InitAnimation(" + index + ") is invalid. `" + _animationList[index].clipName + "' is missing.", this.gameObject);
                // エラー
                return;
            }

            // Poses the object at the clip's first frame without playing it. The state is enabled
            // at full weight only for the Sample call, which applies enabled states at their
            // current times. It is then disabled and its previous weight restored, so it neither
            // keeps advancing nor alters later blending.
            var backupWeight = animationState.weight;
            animationState.time = 0;        // 1フレーム目のアニメーションに設定する
            animationState.weight = 1.0f;
            animationState.enabled = true;
            animation.Sample();                 // サンプリング
            animationState.enabled = false;
            animationState.weight = backupWeight;
        }

        /// <summary>
        /// アニメーションの指定した時間の位置で初期化を行う。
        /// </summary>
        /// <param name="index">指定するアニメーションの番号</param>
        /// <param name="time"></param>
        public void SetAnimationTime(int index, float time)
        {
            if (ValidateAnimationIndex(index) == false)
            {
                // エラー
                return;
            }

            var animation = _animationList[index].animation;
            if (animation == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" targetAnimation(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            var animationState = animation[_animationList[index].clipName];
            if (animationState == null)
            {
                Debug.LogError("[Animation] targetAnimation(" + index + ") is invalid. `" + _animationList[index].clipName + "' is missing.", this.gameObject);
                // エラー
                return;
            }

            var backupWeight = animationState.weight;
            // The time is used as given, in seconds along the clip; the same sample-once sequence
            // as InitAnimation follows.
            animationState.time = time;     // 指定の時間を渡してアニメーションを進める
            animationState.weight = 1.0f;
            animationState.enabled = true;
            animation.Sample();                 // サンプリング
            animationState.enabled = false;
            animationState.weight = backupWeight;
        }

        /// <summary>
        /// アニメーションの最終フレームで終了状態に変更する。
        /// </summary>
        /// <param name="index">指定するアニメーションの番号</param>
        public void FinishAnimation(int index)
        {
            if (ValidateAnimationIndex(index) == false)
            {
                // エラー
                return;
            }

            var animation = _animationList[index].animation;
            if (animation == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" InitAnimation(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            var animationState = animation[_animationList[index].clipName];
            if (animationState == null)
            {
                Debug.LogError("[Animation] InitAnimation(" + index + ") is invalid. `" + _animationList[index].clipName + "' is missing.", this.gameObject);
                // エラー
                return;
            }

            var backupWeight = animationState.weight;
            // length is the clip duration in seconds, so this samples the final pose; for example,
            // a 1.5 s clip is sampled at time 1.5.
            animationState.time = animationState.length;    // 最終時間でのアニメーションに設定する
            animationState.weight = 1.0f;
            animationState.enabled = true;
            animation.Sample();                                 // サンプリング
            animationState.enabled = false;
            animationState.weight = backupWeight;
        }
        #endregion

        #region パーティクルシステム
        /// <summary>
        /// パーティクルエフェクトの表示を行い、再生を行う。
        /// </summary>
        /// <param name="index">再生させるパーティクルエフェクト</param>
        public void PlayParticle(int index)
        {
            // 配列チェック
            if (index < 0 || _particleList.Length <= index)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" PlayParticle(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            var particle = _particleList[index].particle;
            if (particle == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" PlayParticle(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            // ParticleSystem.Play plays child particle systems too by default.
            particle.Play();
        }

        /// <summary>
        /// パーティクルエフェクトの停止を行う。
        /// </summary>
        /// <param name="index">停止させるパーティクルエフェクト</param>
        public void StopParticle(int index)
        {
            // 配列チェック
            if (index < 0 || _particleList.Length <= index)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" StopParticle(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            var particle = _particleList[index].particle;
            if (particle == null)
            {
                Debug.LogError("[Animation] \"" + gameObject.name + "\" StopParticle(" + index + ") is invalid.", this.gameObject);
                // エラー
                return;
            }

            // The default Stop overload also applies to child systems; it stops emission and lets
            // existing particles finish their lifetime.
            particle.Stop();
        }
        #endregion


        #region Privateメソッド
        /// <summary>
        /// アニメーションインデックスが正しい範囲内か判定する
        /// </summary>
        /// <param name="index">アニメーションインデックス</param>
        /// <returns>true ... 正しい範囲内</returns>
        private bool ValidateAnimationIndex(int index)
        {
            // Shared bounds check for every animation method; an empty list makes every index
            // invalid. The logged text is the same whichever method called it.
            if(index < 0 || _animationList.Length <= index)
            {
                // 配列チェック
                Debug.LogError("[Animation] \"" + gameObject.name + "\" InitAnimation(" + index + ") is invalid.", this.gameObject);
                // エラー
                return false;
            }

            return true;
        }
        #endregion
    }
}
