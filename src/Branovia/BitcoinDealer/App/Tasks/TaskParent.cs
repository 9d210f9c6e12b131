/*
 * Empty marker component; the attribute ensures its object also carries a Canvas.
 */
namespace Branovia.BitcoinDealer.App.Tasks
{
	using UnityEngine;

	[RequireComponent(typeof(Canvas))]
	public class TaskParent : MonoBehaviour
	{
	}
}
