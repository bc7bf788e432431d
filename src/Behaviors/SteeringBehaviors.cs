/*
 * Steers one agent (a water quad or particle): arrive at targetPos, slowing near it; flee from
 * targetPos; or cohere toward forceCenterOfMass until it is within the squared radius
 * cohesionDistance. setSteeringOrder turns the behaviours on by their order values (0 = off, lower
 * numbers first; the first ones get the force first). The caller copies position in, calls Update
 * once a frame and copies it out; the velocity is kept here between calls.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Behaviors
{
	public class SteeringBehaviors
	{
		public int arriveOrder;
		public int fleeOrder;
		public int cohesionOrder;

		public Vector3 targetPos;
		public Vector3 position;
		public Vector3 forceCenterOfMass;
		public float cohesionDistance;

		private const float maxSpeed = 10f;
		private const float maxForce = 50f;
		private const float slowingRadius = 1f;

		private enum Behavior { arrive, flee, cohesion }
		private List<Behavior> behaviors = new List<Behavior>();
		private Vector3 velocity;

		public void setSteeringOrder()
		{
			behaviors.Clear();
			foreach (Behavior b in new Behavior[] { Behavior.arrive, Behavior.flee, Behavior.cohesion })
			{
				if (Order(b) != 0)
					behaviors.Add(b);
			}
			behaviors.Sort((x, y) => Order(x) != Order(y) ? Order(x).CompareTo(Order(y)) : x.CompareTo(y));
		}

		// MOVE ONE FRAME: THE BEHAVIOURS IN ORDER SHARE THE FORCE THIS FRAME ALLOWS
		public void Update()
		{
			if (behaviors.Count == 0)
				return;

			float budget = maxForce * Time.deltaTime;
			foreach (Behavior b in behaviors)
			{
				Vector3 force = Desired(b) - velocity;
				float size = force.magnitude;
				if (size > budget)
				{
					force = force * (budget / size);
					size = budget;
				}
				velocity += force;
				budget -= size;
				if (budget <= 0)
					break;
			}

			if (velocity.sqrMagnitude > maxSpeed * maxSpeed)
				velocity = velocity.normalized * maxSpeed;
			position += velocity * Time.deltaTime;
		}

		private int Order(Behavior b)
		{
			if (b == Behavior.arrive)
				return arriveOrder;
			if (b == Behavior.flee)
				return fleeOrder;
			return cohesionOrder;
		}

		// THE VELOCITY EACH BEHAVIOUR WANTS
		private Vector3 Desired(Behavior b)
		{
			if (b == Behavior.arrive)
			{
				Vector3 toTarget = targetPos - position;
				return toTarget.normalized * Mathf.Min(maxSpeed, maxSpeed * toTarget.magnitude / slowingRadius);
			}
			if (b == Behavior.flee)
				return (position - targetPos).normalized * maxSpeed;

			Vector3 toCenter = forceCenterOfMass - position;
			if (toCenter.sqrMagnitude <= cohesionDistance)
				return Vector3.zero;
			float outside = toCenter.magnitude - Mathf.Sqrt(cohesionDistance);
			return toCenter.normalized * Mathf.Min(maxSpeed, maxSpeed * (outside + 0.1f) / slowingRadius);
		}
	}
}
