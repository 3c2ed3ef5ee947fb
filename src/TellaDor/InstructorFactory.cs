/*
 * Returns the instructor profile held by the product model of the configuration given at
 * construction.
 */
using TellaDor.Enumerates.Products;
using TellaDor.Configuration;

namespace TellaDor
{
	public class InstructorFactory
	{
		protected IConfiguration configuration;

		public InstructorFactory(IConfiguration configuration)
		{
			this.configuration = configuration;
		}

		public IInstructor CreateInstructor(IProduct product)
		{
			return configuration.ProductModel.InstructorProfileType;
		}
	}
}
