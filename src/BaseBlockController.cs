using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// 妖怪ブロックの共通部分：種類、なぞって繋がる距離、色変え、消去。
    /// タップ（OnPress）となぞり（OnDragOver）をBlockDragControllerへ渡す。
    /// </summary>
    public class BaseBlockController : MonoBehaviour
    {
        /// <summary>虹ブロック（どの種類とも繋がる）のID</summary>
        public const int RAINBOW_BLOCK_ID = -1;

        [SerializeField]
        protected UI2DSprite _sprite;

        /// <summary>隣のブロックと繋がる距離</summary>
        [SerializeField]
        protected float _distance = 1.5f;

        protected int _blockNumber;
        /// <summary>プレハブが持つID（虹ブロックは RAINBOW_BLOCK_ID）。出現したブロックは SetBlock で決まる</summary>
        [SerializeField]
        protected int _blockId;
        protected bool _isDead;

        /// <summary>種類の番号（MainGameController.FixedBlockSpriteListのキー）</summary>
        public int BlockNumber
        {
            get { return _blockNumber; }
        }

        /// <summary>マスタのブロックID</summary>
        public int BlockId
        {
            get { return _blockId; }
        }

        public float Distance
        {
            get { return _distance; }
        }

        public bool IsDead
        {
            get { return _isDead; }
        }

        /// <summary>種類を設定する</summary>
        public void SetBlock(int blockNumber, PopBlockDto popBlockDto)
        {
            _blockNumber = blockNumber;
            _blockId = popBlockDto.id;
            _sprite.sprite2D = popBlockDto.sprite;
            _isDead = false;
        }

        /// <summary>色変えスキル：特定の妖怪に変える</summary>
        public virtual void ColorChange()
        {
            var fixedList = MainGameController.Instance.FixedBlockSpriteList;
            foreach (var pair in fixedList)
            {
                if (pair.Value.id == MainGameController.Instance.TokuteiYokaiBlockId)
                {
                    SetBlock(pair.Key, pair.Value);
                    break;
                }
            }
            PlayerController.Instance.ExplosionPlay(5, transform.position);
        }

        /// <summary>消去：少し待って爆発させ、消す</summary>
        public virtual void DeleteBlockDeath(int explosionType, float delay)
        {
            if (_isDead)
            {
                return;
            }
            _isDead = true;
            _explosionType = explosionType;
            if (delay > 0f)
            {
                Invoke("Death", delay);
            }
            else
            {
                Death();
            }
        }

        protected int _explosionType = 1;

        protected virtual void Death()
        {
            PlayerController.Instance.ExplosionPlay(_explosionType, transform.position);
            Destroy(gameObject);
        }

        void OnPress(bool isDown)
        {
            if (isDown)
            {
                BlockDragController.Instance.BeginDrag(this);
            }
            else
            {
                BlockDragController.Instance.EndDrag();
            }
        }

        void OnDragOver()
        {
            BlockDragController.Instance.Enter(this);
        }
    }
}
