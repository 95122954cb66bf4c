/*
 * What a shown value is computed as: a single shot, average, standard deviation or ellipse.
 */
namespace Zenlanix.UnitDisplay
{
	public enum CalculationType { Shot, Average, StdDev, Ellipse }
}
