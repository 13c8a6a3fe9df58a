/*
 * A pager whose Begin and Set overrides have empty bodies, so it ignores page changes.
 */
using UnityEngine;

public class ClosetPagerController : BasePagerController {
    public override void Begin(int count, int startIndex) {}

    public override void Set(int current) {}
}
