/*
 * Shared static scoring state; pointPerRound and res1 start null.
 */
using System.Collections.Generic;

public class ResultQA {
	public static float point = 0;
	public static List<float> pointPerRound;

	public static int res = -1;

	public static List<int> res1 = null;

	public ResultQA(){}
}
