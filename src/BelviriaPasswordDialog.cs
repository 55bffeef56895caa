/*
 * Empty BelviriaDialog subclass; all behavior is inherited from the base dialog.
 */
using UnityEngine;

public class BelviriaPasswordDialog : BelviriaDialog {

}
