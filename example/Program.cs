/*
 * Runs the library end to end: a Pt100 is converted from three resistances to Celsius and back
 * from three temperatures, an S-type standard thermocouple is built from fixed-point EMFs and
 * queried at 1000 °C and with a 20 °C cold junction, and the S-type polynomial thermocouple's EMF
 * at 1000 °C is converted back to Celsius with a 0 °C cold junction.
 */
using System;
using System.Collections.Generic;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;

// Pt100 by the Callendar–Van Dusen equation
var pt100 = new CVDEquation("1", "PT-001", "Pt100", 100.0, 3.9083e-3, -5.775e-7, -4.183e-12);
Console.WriteLine("Pt100 (CVDEquation)");
foreach (double ohm in new[] { 18.5201, 60.2558, 138.5055 })
    Console.WriteLine($"  {ohm,9:F4} Ω -> {pt100.ConvertToTemperature(ohm),9:F3} °C");
foreach (double celsius in new[] { -100.0, 0.0, 100.0 })
    Console.WriteLine($"  {celsius,9:F3} °C -> {pt100.ConvertToElectrical(celsius),9:F4} Ω");

// S-type standard thermocouple fitted from its EMFs at the Zn, Al and Cu freezing points
var points = new Dictionary<double, double>
{
    { StandardTC.Zn_T_C, 3.4489 },
    { StandardTC.Al_T_C, 5.8630 },
    { StandardTC.Cu_T_C, 10.5791 },
};
var tcS = new StandardTC_S("2", "S-001", "S", TC.S, points, StandardTCType.A_B_C);
Console.WriteLine($"S fitted (StandardTC_S): a = {tcS.a:E4}, b = {tcS.b:E4}, c = {tcS.c:E4}");
Console.WriteLine($"  1000.000 °C -> {tcS.ConvertToElectrical(1000.0):F4} mV");
// The cold-junction temperature is passed as its own argument; 9.48 mV is the reading against that
// 20 °C junction, not against 0 °C.
Console.WriteLine($"  9.4800 mV, cold junction 20 °C -> {tcS.ConvertToTemperature(9.48, 20.0):F3} °C");

// S-type thermocouple by the NIST polynomials
var polyS = StandardTC_Polynom.TCPolynom_S;
double mv = polyS.ConvertToElectrical(1000.0);
Console.WriteLine("S polynomial (StandardTC_Polynom.TCPolynom_S)");
Console.WriteLine($"  1000.000 °C -> {mv:F4} mV");
Console.WriteLine($"  {mv:F4} mV, cold junction 0 °C -> {polyS.ConvertToTemperature(mv, 0.0):F3} °C");
