using System.Collections.Generic;
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// なぞっている線のモデル：同じ種類（虹はどれとも同じ）の、隣り合うブロックだけを順に繋ぐ。
    /// ひとつ前のブロックへ戻ると最後のブロックを外す。
    /// </summary>
    public class DrawLineModel : BaseModel<DrawLineModel>
    {
        private List<DragBlockDto> _blocks = new List<DragBlockDto>();

        public List<DragBlockDto> Blocks
        {
            get { return _blocks; }
        }

        public override void Initialize()
        {
            ClearLogic();
        }

        /// <summary>線の種類（虹しかなければ-1）</summary>
        public int LineBlockNumber
        {
            get
            {
                foreach (var dto in _blocks)
                {
                    if (dto.BlockId != BaseBlockController.RAINBOW_BLOCK_ID)
                    {
                        return dto.BlockNumber;
                    }
                }
                return -1;
            }
        }

        /// <summary>ブロックを線に加える（戻ったときは外す）。線が変わったらtrue</summary>
        public bool Add(GameObject block)
        {
            var controller = block.GetComponent<BaseBlockController>();
            if (controller == null || controller.IsDead)
            {
                return false;
            }
            var dto = new DragBlockDto(block, block.transform.position);
            dto.pointKey = _blocks.Count;
            if (_blocks.Count == 0)
            {
                _blocks.Add(dto);
                return true;
            }
            if (_blocks.Count >= 2 && _blocks[_blocks.Count - 2].Block == block)
            {
                _blocks.RemoveAt(_blocks.Count - 1);
                return true;
            }
            if (_blocks.Exists(b => b.Block == block))
            {
                return false;
            }
            var last = _blocks[_blocks.Count - 1];
            if (Vector2.Distance(last.Position, dto.Position) > Mathf.Max(last.Distance, dto.Distance))
            {
                return false;
            }
            int lineNumber = LineBlockNumber;
            if (dto.BlockId != BaseBlockController.RAINBOW_BLOCK_ID && lineNumber >= 0 && dto.BlockNumber != lineNumber)
            {
                return false;
            }
            _blocks.Add(dto);
            return true;
        }

        public void ClearLogic()
        {
            _blocks.Clear();
        }
    }
}
