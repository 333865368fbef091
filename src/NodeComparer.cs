/*
 * Sorts CostCompilation entries by ascending cost: 0 for equal costs, -1 when x is cheaper and 1
 * when it is dearer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NodeComparer : Comparer<CostCompilation> {

    public override int Compare(CostCompilation x, CostCompilation y) {

        if (x.cost == y.cost) {
            return 0;
        }
        else if (x.cost > y.cost) {
            return 1;
        }
        else {
            return -1;
        }
    }

}
