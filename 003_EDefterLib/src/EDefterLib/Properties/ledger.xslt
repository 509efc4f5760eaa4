<?xml version="1.0" encoding="UTF-8"?>
<!-- The view of a ledger, berat or ledger report file in a browser: every part of the document as a nested list
     of names and values. It serves as each of the stylesheets the files name (yevmiye.xslt, kebir.xslt, ...). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:ds="http://www.w3.org/2000/09/xmldsig#" exclude-result-prefixes="ds">
  <xsl:output method="html" encoding="UTF-8" indent="yes"/>

  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="local-name(/*)"/></title>
        <style>body{font-family:sans-serif;font-size:12px} ul{list-style:none;padding-left:16px;margin:0} .n{color:#555}</style>
      </head>
      <body>
        <ul><xsl:apply-templates select="*"/></ul>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="ds:Signature"/>

  <xsl:template match="*">
    <li>
      <span class="n"><xsl:value-of select="local-name()"/></span>
      <xsl:if test="not(*)">: <b><xsl:value-of select="."/></b></xsl:if>
      <xsl:if test="*"><ul><xsl:apply-templates select="*"/></ul></xsl:if>
    </li>
  </xsl:template>
</xsl:stylesheet>
