/*
 * Represents a complex number as a mutable value type with real and imaginary parts. It offers
 * polar views, the four arithmetic operators with named static wrappers, and exact value equality.
 * Each operator returns a new instance and leaves its operands unchanged.
 */
using System;

namespace Zennotia.Common.MathLib
{
	/// <summary>
	/// Represent a complex number a+ik
	/// </summary>
	public struct Complex
	{
        /// <summary>
        /// The default struct value leaves both parts at 0, that is 0+0i.
        /// </summary>
        private double real;

        public double Real
        {
            get { return real; }
            set { real = value; }
        }
        private double imaginary;

        public double Imaginary
        {
            get { return imaginary; }
            set { imaginary = value; }
        }
        /// <summary>
        /// Calculates the angle of complex num
        /// </summary>
        public double Angle
        { 
            // Atan2 gives radians in the range −π to π, and 0 for 0+0i.
            get { return Math.Atan2(imaginary, real); }
        }
        /// <summary>
        /// Calculates the magnitude of complex num
        /// </summary>
        public double Magnitude
        {
            get { return Math.Sqrt(real*real + imaginary*imaginary); }
        }

        public Complex(double real, double imaginary)
        {
            this.real = real;
            this.imaginary = imaginary;
        }

        public static Complex operator+ (Complex c1, Complex c2)
        {
            return new Complex(c1.real+c2.real, c1.imaginary + c2.imaginary);
        }

        public static Complex operator-(Complex c1, Complex c2)
         {
             return new Complex(c1.real-c2.real, c1.imaginary-c2.imaginary);
         }
 
         public static Complex operator*(Complex c1, Complex c2)
         {
            // Example: (1+2i)(3+4i) gives 3−8 = −5 for the real part and 4+6 = 10 for the
            // imaginary part.
            return new Complex((c1.real * c2.real) - (c1.imaginary * c2.imaginary), (c1.real * c2.imaginary) + (c1.imaginary * c2.real)); 
        }
         
         public static Complex operator/(Complex c1, Complex c2)
         {
            //check for 0 bellow
            if (c2.real == 0 && c2.imaginary == 0)
                throw new DivideByZeroException("Can't divide by zero Complex double");
 
            // Multiplies by the conjugate of c2 and divides by its squared magnitude;
            // (1+2i)/(1+1i) gives 3/2 real and 1/2 imaginary, that is 1.5+0.5i.
            double real = ((c1.real*c2.real) + (c1.imaginary * c2.imaginary)) / ((c2.real * c2.real) + (c2.imaginary * c2.imaginary));
            double imaginary = ((c2.real*c1.imaginary) - (c1.real*c2.imaginary)) / ((c2.real * c2.real) + (c2.imaginary * c2.imaginary));
 
            return new Complex(real, imaginary);
         }
        
         public static bool operator ==(Complex c1, Complex c2)
         {
            // Exact double comparison, so results that differ only by rounding are unequal, and a
            // NaN part never matches.
            if (c1.real == c2.real && c1.imaginary == c2.imaginary)
                return true;
            return false;
         }
         
         public static bool operator!=(Complex c1, Complex c2)
         {
            return !(c1 == c2);
 
         }
 
         public static Complex Add(Complex c1, Complex c2)
         {
             return c1 + c2;
         }
 
         public static Complex Subtract(Complex c1, Complex c2)
         {
             return c1 - c2;
         }
 
         public static Complex Multiply(Complex c1, Complex c2)
         {
             return c1 * c2;
         }
         public static Complex Divide(Complex c1, Complex c2)
         {
             return c1 / c2;
         }
        

         public override int GetHashCode()
         {
             // Built from the same two fields that == compares, so equal values produce equal
             // hashes.
             return this.real.GetHashCode() ^ this.imaginary.GetHashCode();
         }
 
         public override bool Equals(object obj)
         {
             if (!(obj is Complex))
                 return false;
             Complex other = (Complex)obj;
             return (this == other);
         }

        /// <summary>
        /// return this complex as "{real}+{imaginary}i"
        /// </summary>
        public override string ToString()
        {
            // Always inserts a plus sign, so a negative imaginary part prints as 1+-2i.
            return string.Format("{0}+{1}i", new object[] { this.real, this.imaginary });
        }
    }
}
