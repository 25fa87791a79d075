/*
 * Abstract base for components that turn a reading session into learning.
 */
using UnityEngine;
using Common;

namespace Game
{
	public abstract class BookReadingLearning : AcademiaComponent
	{
		public abstract void Learn();

	}
}
