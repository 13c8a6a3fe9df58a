/*
 * Holds one block taken into a drag, pairing the block object and a position with values read from
 * its BaseBlockController.
 */
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    public class DragBlockDto
    {

        public int pointKey;

        /// <summary>
        /// つながっているブロックのデータ
        /// </summary>
        private GameObject _block;

        /// <summary>
        /// ポジション
        /// </summary>
        private Vector2 _position;

        /// <summary>
        /// 種類の番号
        /// </summary>
        private int _blockNumber;

        /// <summary>
        /// ブロックID
        /// </summary>
        private int _blockId;

        private float _distance;


        /// <summary>
        /// ブロックコントローラ
        /// </summary>
        private BaseBlockController _blockController;


        /// <summary>
        /// 描画の始点ブロック
        /// </summary>
        /// <param name="blockData">つなげているブロックのデータ</param>
        /// <param name="position">ポジション</param>
        public DragBlockDto(GameObject blockData, Vector2 position)
        {
            _block = blockData;
            _position = position;
            // The object must carry a BaseBlockController; number, id and distance are copied from
            // it once here, so later changes on the controller show only through BlockController.
            _blockController = _block.GetComponent<BaseBlockController>();
            _blockNumber = _blockController.BlockNumber;
            _blockId = _blockController.BlockId;
            _distance = _blockController.Distance;
        }

        /// <summary>
        /// Every member is read-only after construction except the public pointKey field.
        /// </summary>
        public GameObject Block
        {
            get { return _block; }
        }

        public Vector2 Position
        {
            get { return _position; }
        }

        public int BlockNumber
        {
            get { return _blockNumber; }
        }

        public int BlockId
        {
            get { return _blockId; }
        }

        public float Distance
        {
            get { return _distance; }
        }

        public BaseBlockController BlockController
        {
            get { return _blockController; }
        }
    }
}
