/*
 * A fluid unit with a description, an abbreviation and a double Factor.
 */
using System;


namespace WelteRo.Models
{
	public partial class UnitOfMeasureFluid
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public string Abbreviation { get; set; }

		public double Factor { get; set; }
	}
}
