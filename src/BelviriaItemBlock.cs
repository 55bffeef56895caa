/*
 * Empty subclass of BelviriaBlock that declares no members of its own.
 */
using UnityEngine;

public class BelviriaItemBlock: BelviriaBlock {
}
